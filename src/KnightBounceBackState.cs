/*
 * Knight recoil after a charge: a short jump back toward the center, then a fade to invisible,
 * then the find-player state. One timer drives both phases, counting first the jump duration and
 * then the fade duration.
 */
using DG.Tweening;
using UnityEngine;

public class KnightBounceBackState : KnightEnemyState
{
    public const float BOUNCE_BACK_DISTANCE = 0.5f;
    public const float BOUNCE_BACK_DURATION = 0.5f;

    public const float FADE_DURATION = 2f;

    private bool m_fadingOut;
    private float m_bounceBackTimer;

    public KnightBounceBackState(EnemyEntity p_enemy)
        : base(p_enemy)
    {
    }

    public override void enter()
    {
        m_effectsController.ScreenShake(1.0f);

        m_knight.animator.Play("bounce");
        m_knight.m_flashEffect.flash();

        m_fadingOut = false;
        m_bounceBackTimer = BOUNCE_BACK_DURATION;

        // The jump goes away from the side the knight stands on. For example, from x 2 it lands at
        // x 1.5 after 0.5 s, with a 1 unit arc.
        int dir = m_knight.position.x > 0 ? -1 : 1;
        var bounceBackPostion = new Vector2(m_knight.position.x + BOUNCE_BACK_DISTANCE * dir, m_knight.position.y);
        m_knight.transform.DOJump(bounceBackPostion, 1f, 1, BOUNCE_BACK_DURATION).SetEase(Ease.Linear);
    }

    public override void update(float p_delta)
    {
        m_bounceBackTimer -= p_delta;
        if (m_bounceBackTimer <= 0f)
        {
            // The timer is reset here, but the fade branch replaces the value with FADE_DURATION,
            // so the state leaves 2 s after the jump ends.
            m_bounceBackTimer = BOUNCE_BACK_DURATION;

            if (m_fadingOut)
            {
                m_knight.changeState(Knight.State.FIND_PLAYER);
            }
            else
            {
                m_knight.damager.active = false;

                m_knight.animator.speedRatio = 1;
                m_knight.animator.Play("idle");

                m_knight.spriteRenderer.DOFade(0.0f, FADE_DURATION);
                m_bounceBackTimer = FADE_DURATION;

                m_fadingOut = true;
            }
        }
    }

    /// <summary>
    /// Pausing suspends the jump and fade tweens; the timer itself only advances through update.
    /// </summary>
    public override void OnPause()
    {
        m_knight.transform.DOPause();
        m_knight.spriteRenderer.DOPause();
    }

    public override void OnUnPause()
    {
        m_knight.transform.DOPlay();
        m_knight.spriteRenderer.DOPlay();
    }

    public override void exit()
    {
        m_knight.animator.speedRatio = 1;
    }
}
