using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's sprite animator. It plays the named animations of its list frame by frame on its
/// SpriteRenderer (or its Image, on UI objects), calls back when an animation reaches its end and
/// reports key frames as they are entered.
///
/// End callbacks and key-frame handlers are not dropped when another animation starts: a pending
/// end callback fires at the end of whatever animation is then playing, which is why callers check
/// currentAnimationName inside them.
///
/// The art is missing here, so an animation that is not in the list plays as MISSING_ART_FRAMES
/// key frames of one engine frame each (DEFAULT_FRAME_TIME). That is enough frames for every frame
/// number the game's code waits for (the revive ends on frame 60, the treasure opens its door on
/// frame 43, enemies finish dying when they poll frames 9 to 38) and each frame is seen by the code
/// that polls CurrentFrame once a frame. One started with a callback or a key-frame handler plays
/// once, since its caller waits for it; one started with Play alone repeats, as idles, runs and
/// moves do.
/// </summary>
[RequireComponent(typeof(SpriteRenderer))]
public class SpriteAnimation : MonoBehaviour
{
	/// <summary>
	/// Seconds a frame shows when it has no time of its own: one engine frame at 60 frames a second.
	/// </summary>
	public const float DEFAULT_FRAME_TIME = 1f / 60f;

	/// <summary>
	/// Frames of an animation that is not in the list: one more than the highest frame number the
	/// game's code looks for (78, in the phantom king's entrance).
	/// </summary>
	public const int MISSING_ART_FRAMES = 80;

	private static readonly SpriteAnimationData s_missingArtOnce = missingAnimation(SpriteAnimationLoopMode.NOLOOP);
	private static readonly SpriteAnimationData s_missingArtLooping = missingAnimation(SpriteAnimationLoopMode.LOOPTOSTART);

	public List<AnimationListItem> animations = new List<AnimationListItem>();

	/// <summary>
	/// NORMAL follows the game's time scale (GameTime.timeScale, which pause and hit stops set to
	/// 0); TIMESCALEINDEPENDENT runs on real time.
	/// </summary>
	public SpriteAnimationTimeMode mode = SpriteAnimationTimeMode.NORMAL;
	public float speedRatio = 1f;

	/// <summary>
	/// While set, timeScaleOverride replaces the time scale of the mode.
	/// </summary>
	[HideInInspector]
	public bool overrideTimeScale;
	[HideInInspector]
	public float timeScaleOverride = 1f;

	/// <summary>
	/// The frame the next Play starts from.
	/// </summary>
	[HideInInspector]
	public int playFrom;

	[HideInInspector]
	public bool m_paused;

	/// <summary>
	/// Raised with the frame's index each time a key frame (eventEnabled) is entered.
	/// </summary>
	public event Action<int> OnKeyFrameEvent;

	/// <summary>
	/// The handler the last PlayWithOnKeyFrameEvent added, removed again by the next one.
	/// </summary>
	public Action<int> cacheKeyFrameAction;

	private SpriteRenderer m_spriteRenderer;
	private Image m_image;
	private bool m_imageLookedUp;

	private SpriteAnimationData m_current;
	private string m_currentName = "";
	private int m_frame;
	private float m_frameTimer;
	private bool m_finished;
	private bool m_enteringFrame;
	private int m_playCount;
	private readonly List<Action> m_callbacks = new List<Action>();

	#region Props
	public SpriteRenderer spriteRenderer
	{
		get
		{
			if (m_spriteRenderer == null)
			{
				m_spriteRenderer = GetComponent<SpriteRenderer>();
			}
			return m_spriteRenderer;
		}
	}

	public string currentAnimationName { get { return m_currentName; } }

	public int CurrentFrame { get { return m_frame; } }

	public int CurrentFrameCount { get { return m_current != null ? m_current.frames.Count : 0; } }
	#endregion

	#region Playing
	/// <summary>
	/// Starts the named animation from playFrom, even when it is already playing.
	/// </summary>
	public void Play(string p_name)
	{
		play(p_name, SpriteAnimationLoopMode.LOOPTOSTART);
	}

	/// <summary>
	/// p_missingArtLoopMode is the loop mode of the stand-in for an animation that is not in the
	/// list.
	/// </summary>
	private void play(string p_name, SpriteAnimationLoopMode p_missingArtLoopMode)
	{
		m_current = findAnimation(p_name) ?? (p_missingArtLoopMode == SpriteAnimationLoopMode.NOLOOP ? s_missingArtOnce : s_missingArtLooping);
		m_currentName = p_name ?? "";
		m_frame = Mathf.Clamp(playFrom, 0, m_current.frames.Count - 1);
		m_frameTimer = 0f;
		m_finished = false;
		// The first frame's key-frame event comes on the next Update, never inside Play.
		m_enteringFrame = true;
		m_playCount++;
		showFrame();
	}

	/// <summary>
	/// Plays the animation and calls p_callback once, at the end of the animation then playing
	/// (at the end of its first pass when it loops).
	/// </summary>
	public void PlayWithCallBack(string p_name, Action p_callback)
	{
		if (p_callback != null)
		{
			m_callbacks.Add(p_callback);
		}
		play(p_name, SpriteAnimationLoopMode.NOLOOP);
	}

	/// <summary>
	/// Plays the animation with p_action as the key-frame handler, in place of the handler the
	/// previous call added. Handlers go when a non-looping animation ends.
	/// </summary>
	public void PlayWithOnKeyFrameEvent(string p_name, Action<int> p_action)
	{
		if (cacheKeyFrameAction != null)
		{
			OnKeyFrameEvent -= cacheKeyFrameAction;
		}
		cacheKeyFrameAction = p_action;
		OnKeyFrameEvent += p_action;
		play(p_name, SpriteAnimationLoopMode.NOLOOP);
	}

	public void removeAllCallBacks()
	{
		m_callbacks.Clear();
		OnKeyFrameEvent = null;
		cacheKeyFrameAction = null;
	}

	public int GetFrameCount()
	{
		return CurrentFrameCount;
	}

	/// <summary>
	/// Seconds the current animation takes from its first frame to its end at the current speed.
	/// </summary>
	public float GetCurrentAnimationLength()
	{
		if (m_current == null)
		{
			return 0f;
		}

		float length = 0f;
		for (int i = 0; i < m_current.frames.Count; i++)
		{
			length += frameTime(i);
		}
		return speedRatio > 0f ? length / speedRatio : length;
	}
	#endregion

	#region Frames
	void Update()
	{
		if (m_current == null || m_paused)
		{
			return;
		}

		int playCount = m_playCount;
		if (m_enteringFrame)
		{
			m_enteringFrame = false;
			keyFrame(m_frame);
			if (playCount != m_playCount)
			{
				return;
			}
		}

		if (m_finished)
		{
			return;
		}

		m_frameTimer += deltaTime();
		while (!m_finished && m_frameTimer >= frameTime(m_frame))
		{
			m_frameTimer -= frameTime(m_frame);
			if (m_frame < m_current.frames.Count - 1)
			{
				m_frame++;
				showFrame();
				keyFrame(m_frame);
			}
			else
			{
				endOfPass();
			}

			// A handler or callback started another animation, which takes over from here.
			if (playCount != m_playCount)
			{
				return;
			}
		}
	}

	private void endOfPass()
	{
		int playCount = m_playCount;
		bool loops = m_current.loopMode != SpriteAnimationLoopMode.NOLOOP;

		if (loops)
		{
			m_frame = m_current.loopMode == SpriteAnimationLoopMode.LOOPTOFRAME ? Mathf.Clamp(m_current.frameToLoop, 0, m_current.frames.Count - 1) : 0;
			showFrame();
		}
		else
		{
			// The last frame stays on screen.
			m_finished = true;
			m_frameTimer = 0f;
			// Cleared before the callbacks, which may set new handlers for what they play next.
			OnKeyFrameEvent = null;
			cacheKeyFrameAction = null;
		}

		if (m_callbacks.Count > 0)
		{
			List<Action> callbacks = new List<Action>(m_callbacks);
			m_callbacks.Clear();
			for (int i = 0; i < callbacks.Count; i++)
			{
				callbacks[i]();
			}
		}

		if (loops && playCount == m_playCount)
		{
			keyFrame(m_frame);
		}
	}

	private void keyFrame(int p_frame)
	{
		if (OnKeyFrameEvent != null && m_current.frames[p_frame].eventEnabled)
		{
			OnKeyFrameEvent(p_frame);
		}
	}

	private void showFrame()
	{
		Sprite sprite = m_current.frames[m_frame].sprite;
		if (sprite == null)
		{
			return;
		}

		if (spriteRenderer != null)
		{
			spriteRenderer.sprite = sprite;
		}

		if (!m_imageLookedUp)
		{
			m_image = GetComponent<Image>();
			m_imageLookedUp = true;
		}
		if (m_image != null)
		{
			m_image.sprite = sprite;
		}
	}

	private float frameTime(int p_frame)
	{
		float time = m_current.frames[p_frame].time;
		return time > 0f ? time : DEFAULT_FRAME_TIME;
	}

	private float deltaTime()
	{
		float delta;
		if (overrideTimeScale)
		{
			delta = Time.unscaledDeltaTime * timeScaleOverride;
		}
		else if (mode == SpriteAnimationTimeMode.TIMESCALEINDEPENDENT)
		{
			delta = Time.unscaledDeltaTime;
		}
		else
		{
			delta = Time.deltaTime * GameTime.timeScale;
		}
		return delta * speedRatio;
	}

	/// <summary>
	/// The list entry of that name: its own data, or the animation of that name in its asset file.
	/// </summary>
	private SpriteAnimationData findAnimation(string p_name)
	{
		for (int i = 0; i < animations.Count; i++)
		{
			AnimationListItem item = animations[i];
			if (item == null || item.animationName != p_name)
			{
				continue;
			}

			SpriteAnimationData data = item.animation;
			if ((data == null || data.frames == null || data.frames.Count == 0) && item.file != null)
			{
				data = item.file.animations.Find(x => x != null && x.name == p_name);
			}

			if (data != null && data.frames != null && data.frames.Count > 0)
			{
				return data;
			}
		}
		return null;
	}

	private static SpriteAnimationData missingAnimation(SpriteAnimationLoopMode p_loopMode)
	{
		SpriteAnimationData data = new SpriteAnimationData();
		data.loopMode = p_loopMode;
		for (int i = 0; i < MISSING_ART_FRAMES; i++)
		{
			data.frames.Add(new SpriteAnimationFrameData { time = DEFAULT_FRAME_TIME, eventEnabled = true });
		}
		return data;
	}
	#endregion
}
