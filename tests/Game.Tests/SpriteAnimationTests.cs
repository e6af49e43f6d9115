/*
 * Checks the frame timing of the sprite animator on animators built in code, with no loaded
 * assets. Each frame lasts 0.1 seconds, and the boolean flags passed in mark key frames. The
 * animator has a three-frame non-looping attack, whose frames 1 and 2 are key frames, and a
 * two-frame idle that loops to its start. The tests check the end callbacks, key-frame events,
 * held last frames, the frames played for animations with no art, and how the game's time scale
 * and pausing affect playback.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SpriteAnimationTests : EngineTest
{
    private static AnimationListItem animation(string p_name, SpriteAnimationLoopMode p_loopMode, params bool[] p_keyFrames)
    {
        SpriteAnimationData data = new SpriteAnimationData { name = p_name, loopMode = p_loopMode };
        foreach (bool keyFrame in p_keyFrames)
        {
            // Each frame gets a new empty sprite so that tests can compare the renderer's sprite
            // by reference.
            data.frames.Add(new SpriteAnimationFrameData { sprite = new Sprite(), time = 0.1f, eventEnabled = keyFrame });
        }
        return new AnimationListItem { animationName = p_name, animation = data };
    }

    private static SpriteAnimation newAnimator()
    {
        SpriteAnimation animator = new GameObject("Animated").AddComponent<SpriteAnimation>();
        animator.animations.Add(animation("attack", SpriteAnimationLoopMode.NOLOOP, false, true, true));
        animator.animations.Add(animation("idle", SpriteAnimationLoopMode.LOOPTOSTART, false, false));
        return animator;
    }

    [Fact]
    public void CallsBackAtTheEndOfANonLoopingAnimationAndLoopsOtherwise()
    {
        SpriteAnimation animator = newAnimator();
        int ends = 0;
        List<int> keyFrames = new List<int>();

        // The second call is made on the same animation, and the test expects it to keep the end
        // callback set by the first.
        animator.PlayWithCallBack("attack", () => ends++);
        animator.PlayWithOnKeyFrameEvent("attack", frame => keyFrames.Add(frame));
        Assert.Equal(0, ends);
        Assert.Equal(0.3f, animator.GetCurrentAnimationLength(), 3);

        // After 0.25 seconds, 0.25 / 0.1 rounds down to frame 2. This is still short of the
        // 0.3-second length, so no callback has fired yet.
        run(0.25f);
        Assert.Equal(0, ends);
        Assert.Equal(2, animator.CurrentFrame);
        Assert.Same(animator.animations[0].animation.frames[2].sprite, animator.spriteRenderer.sprite);

        // At 0.35 seconds the attack has passed its end, so the callback fires once. Key frames 1
        // and 2 are reported in order.
        run(0.1f);
        Assert.Equal(1, ends);
        Assert.Equal(new[] { 1, 2 }, keyFrames);

        // The last frame holds, and neither the callback nor the key frames come again.
        run(0.5f);
        Assert.Equal(1, ends);
        Assert.Equal(2, animator.CurrentFrame);
        Assert.Equal(2, keyFrames.Count);

        // A looping animation calls back at the end of its first pass and goes on playing.
        animator.PlayWithCallBack("idle", () => ends++);
        run(0.25f);
        Assert.Equal(2, ends);
        Assert.Equal(0, animator.CurrentFrame);
        run(0.1f);
        Assert.Equal(1, animator.CurrentFrame);
        run(1f);
        Assert.Equal(2, ends);
        Assert.Equal("idle", animator.currentAnimationName);
    }

    [Fact]
    public void AnAnimationWithoutArtPlaysEveryFrameTheGameWaitsFor()
    {
        SpriteAnimation animator = newAnimator();
        bool ended = false;
        List<int> keyFrames = new List<int>();

        // Waited for: it plays once, reporting each of its frames, then calls back.
        animator.PlayWithCallBack("revive", () => ended = true);
        animator.PlayWithOnKeyFrameEvent("revive", frame => keyFrames.Add(frame));
        float length = SpriteAnimation.MISSING_ART_FRAMES * SpriteAnimation.DEFAULT_FRAME_TIME;
        Assert.Equal(length, animator.GetCurrentAnimationLength(), 3);

        run(length - 0.1f);
        Assert.False(ended);
        run(0.2f);
        Assert.True(ended);
        Assert.Equal(SpriteAnimation.MISSING_ART_FRAMES, keyFrames.Count);
        // Frames are reported in order starting at 0, so entry 60 is frame 60.
        Assert.Equal(60, keyFrames[60]);
        Assert.Equal(SpriteAnimation.MISSING_ART_FRAMES - 1, animator.CurrentFrame);

        // Played alone it repeats, and code polling CurrentFrame sees every frame.
        animator.Play("move");
        HashSet<int> seen = new HashSet<int>();
        // Stepping one frame time at a time for ten frames past the length wraps the loop. Every
        // frame index is seen, and playback ends about ten frames into the second pass.
        for (int i = 0; i < SpriteAnimation.MISSING_ART_FRAMES + 10; i++)
        {
            run(SpriteAnimation.DEFAULT_FRAME_TIME);
            seen.Add(animator.CurrentFrame);
        }
        Assert.Equal(SpriteAnimation.MISSING_ART_FRAMES, seen.Count);
        Assert.InRange(animator.CurrentFrame, 5, 15);
    }

    [Fact]
    public void TheGamesTimeScaleStopsNormalAnimationsButNotTimeScaleIndependentOnes()
    {
        SpriteAnimation normal = newAnimator();
        SpriteAnimation independent = newAnimator();
        // A time-scale-independent animator advances by unscaled time, so it reaches frame 1 after
        // 0.15 seconds while the normal one stays on frame 0.
        independent.mode = SpriteAnimationTimeMode.TIMESCALEINDEPENDENT;
        GameTime.timeScale = 0f;

        normal.Play("attack");
        independent.Play("attack");
        run(0.15f);
        Assert.Equal(0, normal.CurrentFrame);
        Assert.Equal(1, independent.CurrentFrame);

        // Paused animators hold their frame whatever the time.
        independent.m_paused = true;
        GameTime.timeScale = 1f;
        // The normal animator runs the 0.3 seconds of its non-looping attack and holds its last
        // frame, index 2.
        run(0.3f);
        Assert.Equal(1, independent.CurrentFrame);
        Assert.Equal(2, normal.CurrentFrame);
    }
}
