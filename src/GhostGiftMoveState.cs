/*
 * Moves the gift ghost across its floor to the far side in hops, and destroys it on arrival. Its
 * speed and animation rate rise as its health drops. Movement happens only on the mid-hop frames
 * of the idle clip. The jump and land sounds are latched by two flags so each plays once per hop.
 */
using UnityEngine;

public class GhostGiftMoveState : GhostGiftState
{
    public const float OUTSIDE_AREA = 2.5f;

    private float m_speed;
    private Vector2 m_targetEndPoint;

    private bool m_jumped;
    private bool m_landed;

    public GhostGiftMoveState(EnemyEntity p_enemy)
        : base(p_enemy)
    {
    }

    public override void enter()
    {
        base.enter();

        m_jumped = false;
        m_landed = false;

        m_gift.animator.overrideTimeScale = true;
        // With health 3 or more it moves at 2 units per second at normal animation rate. At 2 it
        // moves at 4 with double rate, and at 1 or less at 6 with double rate.
        if (m_gift.health.currentHealth >= 3)
        {
            m_speed = 2;
            m_gift.animator.timeScaleOverride = 1;
        }
        else if (m_gift.health.currentHealth >= 2)
        {
            m_speed = 4;
            m_gift.animator.timeScaleOverride = 2;
        }
        else
        {
            m_speed = 6;
            m_gift.animator.timeScaleOverride = 2;
        }

        // The target is the edge opposite lastDir. For example, with lastDir 1, which the
        // teleport-in state sets for a player left of center, the gift starts at x 2.5 and heads
        // for x -2.5 at the same height.
        m_targetEndPoint = new Vector2(OUTSIDE_AREA * -m_gift.lastDir, m_gift.position.y);

        m_gift.animator.Play("idle");
    }

    public override void update(float p_delta)
    {
        base.update(p_delta);

        if (m_gift.animator.currentAnimationName.Equals("idle"))
        {
            // Only frames 5 to 8 move it, so it advances while airborne and stands still between
            // hops.
            if (m_gift.animator.CurrentFrame > 4 && m_gift.animator.CurrentFrame < 9)
            {
                m_gift.position = Vector2.MoveTowards(m_gift.position, m_targetEndPoint, m_speed * p_delta);
            }

            if (m_gift.animator.CurrentFrame == 4 && !m_jumped)
            {
                m_jumped = true;
                m_landed = false;
                AudioController.Play("ghost-present-jump");
            }
            if(m_gift.animator.CurrentFrame == 9 && !m_landed)
            {
                m_jumped = false;
                m_landed = true;
                AudioController.Play("ghost-present-land");
            }

            // Within 0.05 units it snaps onto the target and is destroyed.
            if (Vector2.Distance(m_gift.position, m_targetEndPoint) <= 0.05f)
            {
                m_gift.position = m_targetEndPoint;
                m_gift.destroy();
            }
        }
    }

    public override void exit()
    {
        base.exit();

        m_gift.animator.overrideTimeScale = false;
        m_gift.animator.timeScaleOverride = 1.0f;
    }

    /// <summary>
    /// The override is dropped while paused and restored on resume. exit also clears it and resets
    /// the rate to 1.
    /// </summary>
    public override void OnPause()
    {
        base.OnPause();
        m_gift.animator.overrideTimeScale = false;
    }
    public override void OnUnPause()
    {
        base.OnUnPause();
        m_gift.animator.overrideTimeScale = true;
    }
}
