/*
 * Knight stalking phase. The knight turns harmless and untouchable, then every half second
 * alternates between reappearing at the wall spot on the player's floor and fading out.
 * Appearances fade to 0.8 alpha until the third, which fades to full alpha and switches to the
 * attack state in the same update. With FADE_DURATION at 0.5, the appearances land at 0.5, 1.5 and
 * 2.5 s after entry. The fades are tweens, so pause and resume hold them.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class KnightFindPlayerState : KnightEnemyState
{
    public const int MAX_FIND_TIMES = 3;
    public const float FADE_DURATION = 0.5f;

    public const float BORDER_X = 2f;

    public const float GHOST_FADE_PERCENT = 0.8f;
    public const float FULL_FADE_PERCENT = 1f;

    private Vector2[] m_floorSpots;

    private float m_fadeTimer;
    private bool m_fadeIn;

    private int m_findCount;

    public KnightFindPlayerState(EnemyEntity p_enemy)
        : base(p_enemy)
    {
    }

    public override void enter()
    {
        m_findCount = 0;
        m_fadeTimer = FADE_DURATION;
        m_fadeIn = true;

        AudioController.Play("Knight-Idle");

        m_knight.animator.Play("strut");
        m_knight.hitBox.active = false;
        m_knight.damager.active = false;

        // The spots are built on first entry only and reused afterwards; the room's floor heights
        // are read at that moment.
        if (m_floorSpots == null)
        {
            m_floorSpots = new[]
                               {
                                   new Vector2(BORDER_X, m_gameController.currentRoom.getFloorYPos(0)),
                                   new Vector2(-BORDER_X, m_gameController.currentRoom.getFloorYPos(0)),
                                   new Vector2(BORDER_X, m_gameController.currentRoom.getFloorYPos(1)),
                                   new Vector2(-BORDER_X, m_gameController.currentRoom.getFloorYPos(1)),
                                   new Vector2(BORDER_X, m_gameController.currentRoom.getFloorYPos(2)),
                                   new Vector2(-BORDER_X, m_gameController.currentRoom.getFloorYPos(2)),
                                   new Vector2(BORDER_X, m_gameController.currentRoom.getFloorYPos(3)),
                                   new Vector2(-BORDER_X, m_gameController.currentRoom.getFloorYPos(3))
                               };
        }
    }

    public override void update(float p_delta)
    {
        m_fadeTimer -= p_delta;
        if (m_fadeTimer <= 0)
        {
            // The timer resets before either branch, so appearances and fade-outs strictly
            // alternate.
            m_fadeTimer = FADE_DURATION;

            if (m_fadeIn)
            {
                m_findCount++;
                m_knight.position = getClosestSpotToPlayer(m_knight.position.x);
                // The scale follows the side the knight stands on: positive at the right wall,
                // negative at the left.
                m_knight.scaleX = Mathf.Sign(m_knight.position.x);

                if (m_findCount >= MAX_FIND_TIMES)
                {
                    m_knight.spriteRenderer.DOFade(FULL_FADE_PERCENT, FADE_DURATION);
                }
                else
                {
                    m_knight.spriteRenderer.DOFade(GHOST_FADE_PERCENT, FADE_DURATION);
                }
            }
            else
            {
                m_knight.spriteRenderer.DOFade(0f, FADE_DURATION);
            }

            m_fadeIn = !m_fadeIn;
        }

        // This is checked every update, so after the third appearance the attack starts while the
        // full-alpha tween is still running.
        if (m_findCount >= MAX_FIND_TIMES)
        {
            m_knight.changeState(Knight.State.ATTACK);
        }
    }

    private Vector2 getClosestSpotToPlayer(float exludeX)
    {
        float floorPos = m_gameController.currentRoom.getFloorYPos(m_gameController.player.getFloor());
        // x goes to the wall opposite the player's side; for example, a player at x 1 puts the
        // knight at x -2.
        float closeX = m_gameController.player.position.x > 0 ? -BORDER_X : BORDER_X;

        // If that is already the knight's x, it flips to the other wall so the knight does not
        // reappear where it stood. The double.Epsilon test amounts to exact equality.
        if (Math.Abs(closeX - exludeX) < double.Epsilon)
        {
            closeX = -closeX;
        }

        return new Vector2(closeX, floorPos);
    }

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
}
