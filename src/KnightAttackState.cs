/*
 * Knight charge attack. A ready animation plays, and its callback arms the damager and hit box and
 * starts a gallop toward the wall on the far side. On arrival the damager is disarmed and the
 * knight enters the bounce state.
 */
using UnityEngine;

public class KnightAttackState : KnightEnemyState
{
    public const float BORDER_X = 2f;

    /// <summary>
    /// This is a public field, not a constant, and is in units per second.
    /// </summary>
    public float CHARGE_SPEED = 5.0f;

    private bool m_charging;
    private Vector2 m_chargeDir;
    private Vector2 m_targetPosition;

    public KnightAttackState(EnemyEntity p_enemy)
        : base(p_enemy)
    {
    }

    public override void enter()
    {
        m_charging = false;

        AudioController.Play("Knight-Ready");

        m_knight.animator.PlayWithCallBack("ready-attack", OnAttackReady);
    }

    private void OnAttackReady()
    {
        m_knight.damager.active = true;
        m_knight.hitBox.active = true;

        AudioController.Play("Knight-Gallop");

        m_knight.animator.Play("gallop");

        // For example, a knight at x -2 charges right to x 2; the four units take 0.8 s at the
        // default speed.
        m_chargeDir = m_knight.position.x < 0 ? Vector2.right : Vector2.left;
        m_targetPosition = new Vector2(m_chargeDir.x * BORDER_X, m_knight.position.y);

        m_charging = true;
    }

    public override void update(float p_delta)
    {
        // Nothing moves until the callback sets m_charging.
        if (m_charging)
        {
            m_knight.position = Vector2.MoveTowards(m_knight.position, m_targetPosition, CHARGE_SPEED * p_delta);

            // At 5 units/s and 60 fps a step is about 0.083, under the 0.1 threshold; each step
            // is clamped at the target, so larger frames cannot pass it either.
            if (Vector2.Distance(m_knight.position, m_targetPosition) <= .1f)
            {
                m_knight.damager.active = false;
                m_knight.changeState(Knight.State.BOUNCE);
            }
        }
    }
}
