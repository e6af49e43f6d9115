/*
 * Flies a skull straight to a target point. On arrival or on dealing damage, it explodes and
 * leaves a poison gloop placed up or down, depending on whether the target was above it. It can
 * hold a floor segment and stops that segment's blink when destroyed.
 */
using UnityEngine;

public class ToxomancerSkull : Projectile
{
    public LayerMask m_collisionLayer;
    public PoisonGloop m_poisonGloop;

    private float m_speed;
    private Vector2 m_direction;
    private FloorSegmentEntity m_segment;

    public override void initialize()
    {
        base.initialize();

        m_animator.PlayWithCallBack("spawn", () =>
        {
            m_animator.Play("spin");
        });
    }

    public override void update(float p_deltaTime)
    {
        if (m_active)
        {
            // MoveTowards never overshoots, so the skull lands exactly on m_target and the
            // distance reaches zero, which the epsilon test relies on.
            this.position = Vector2.MoveTowards(this.position, m_target, m_defaultSpeed * p_deltaTime);

            if (Vector2.Distance(this.position, m_target) <= float.Epsilon)
            {
                this.explode();
            }
        }
    }

    public void setFloorTile(FloorSegmentEntity p_segment)
    {
        m_segment = p_segment;
    }

    public void explode()
    {
        m_speed = 0f;
        m_active = false;
        m_damager.active = false;

        m_animator.PlayWithCallBack("explode", destroy);

        // The gloop is initialized, moved to the skull's position and placed facing the stored
        // vertical direction.
        PoisonGloop lPoisonGloop = m_gameController.currentRoom.spawnEntity<PoisonGloop>(m_poisonGloop, true);
        lPoisonGloop.initialize();
        lPoisonGloop.position = this.position;
        lPoisonGloop.place(m_direction);
    }

    public override void shootToTarget(float p_speed, Vector2 p_target)
    {
        base.shootToTarget(p_speed, p_target);
        // The direction is taken from the position at shooting time, so position must be set
        // before this call.
        m_direction = m_target.y > this.position.y ? Vector2.up : Vector2.down;
    }

    public override void OnDidDamage(HitBox p_hitBox)
    {
        explode();
    }

    public override void destroy()
    {
        // The segment is optional and is checked before its blink is stopped.
        if (m_segment) m_segment.stopBlink();
        base.destroy();
    }
}
