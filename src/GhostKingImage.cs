/*
 * Shows a ghost image of the boss that fades in, laughs and slides sideways. showGhostPosition
 * drives this with a DOTween sequence: it waits, calls laughAndFade, fades the renderer to full
 * alpha, then moves to a fixed side x and raises finishedShowingPosition. laughAndFade plays the
 * laugh animation, and its keyframe callback plays a real or fake laugh sound chosen by the flag
 * that showGhostPosition stored. Pause and unpause freeze the animator, the sequence and the
 * renderer tweens.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class GhostKingImage : Entity
{
    /// <summary>
    /// Set false when a showing starts and true only in the sequence's OnComplete, so callers can
    /// poll it to learn when the slide has ended.
    /// </summary>
    public bool finishedShowingPosition = false;
    bool m_isReal = false;
    private DG.Tweening.Sequence m_showGhostSequence;

    public void setImageAlpha(float p_value)
    {
        // The tint is always white, so any earlier colour tint is replaced and only alpha changes.
        m_renderer.color = new Color(1, 1, 1, p_value);
    }

    public void animateAlpha(float p_from, float p_to, float p_duration)
    {
        // Snaps to p_from first so the fade starts from that value whatever the current alpha is.
        setImageAlpha(p_from);
        m_renderer.DOFade(p_to, p_duration);
    }

    public void animateAlpha(float p_to, float p_duration)
    {
        m_renderer.DOFade(p_to, p_duration);
    }

    public void setDamageData(bool p_canDamage, bool p_canGetHit)
    {
        m_damager.active = p_canDamage;
        m_hitBox.active = p_canGetHit;
    }

    public void setAnimation(string p_animation, Action completeAction = null)
    {
        if (completeAction == null)
        {
            m_animator.Play(p_animation);
        }
        else
        {
            m_animator.PlayWithCallBack(p_animation, completeAction);
        }
    }

    public void showGhostPosition(float p_delay, float p_time, bool p_isReal)
    {
        if (m_showGhostSequence != null && m_showGhostSequence.IsActive())
        {
            m_showGhostSequence.Kill(true);
        }

        m_isReal = p_isReal;
        finishedShowingPosition = false;
        // Starts invisible so the fade step in the sequence goes from 0 to 1.
        setImageAlpha(0);
        m_showGhostSequence = DOTween.Sequence();
        m_showGhostSequence.AppendInterval(p_delay);
        m_showGhostSequence.AppendCallback(laughAndFade);
        m_showGhostSequence.Append(m_renderer.DOFade(1.0f, p_time));
        // Appended steps run one after another, so the move starts after the fade and a full
        // showing lasts p_delay plus twice p_time; a ghost at local x 1.2 goes to 3.5, and one at
        // -0.4 goes to -3.5.
        m_showGhostSequence.Append(transform.DOLocalMoveX(localPosition.x > 0 ? 3.5f : -3.5f, p_time).SetEase(Ease.Linear));
        m_showGhostSequence.OnComplete(() => { finishedShowingPosition = true; });
    }

    void laughAndFade()
    {
        // Scale x is 1 on the positive side and -1 otherwise, mirroring the sprite to match the
        // side it moves towards.
        transform.localScale = new Vector3(localPosition.x > 0 ? 1 : -1, 1, 1);
        m_animator.PlayWithOnKeyFrameEvent("laugh",laughingKeyFrameCallback);
    }

    void laughingKeyFrameCallback(int frame)
    {
        // Drops keyframe events that arrive after another animation has replaced the laugh.
        if (!m_animator.currentAnimationName.Equals("laugh"))
        {
            return;
        }

        switch (frame)
        {
            // Frame 5 is the only frame that plays a sound.
            case 5:
                if (m_isReal)
                {
                    AudioController.Play("GhostKing-Laugh-Nonloop");
                }
                else
                {
                    AudioController.Play("GhostKing-Laugh-Fake");
                }
                break;
        }
    }

    public void killAllTweens()
    {
        DOTween.Kill(transform,true);
        DOTween.Kill(m_renderer, true);
    }

    /// <summary>
    /// These overrides are empty, so hits, death and shadows have no effect on the image.
    /// </summary>
    public override void OnDamaged(DamageInfo p_damageInfo, Entity p_entity)
    {
        
    }

    public override void OnDeath(DamageInfo p_damageInfo, Entity p_entity)
    {
        
    }

    protected override void createShadow()
    {

    }

    public override void updateShadow(float p_deltaTime)
    {

    }

    public void OnPause()
    {
        m_animator.m_paused = true;
        // The sequence is stopped by its time scale, not by DOTween.Pause. It is skipped when
        // showGhostPosition has not run yet and m_showGhostSequence is still null.
        if (m_showGhostSequence != null)
        {
            m_showGhostSequence.timeScale = 0;
        }
        // Also pauses other tweens that target the renderer, such as those started by
        // animateAlpha.
        DOTween.Pause(m_renderer);
    }

    public void OnUnPause()
    {
        m_animator.m_paused = false;
        if (m_showGhostSequence != null)
        {
            m_showGhostSequence.timeScale = 1;
        }
        DOTween.Play(m_renderer);
    }
}
