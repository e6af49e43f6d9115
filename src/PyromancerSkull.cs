/*
 * Drives a skull projectile that travels in a straight line at the speed given to shoot. It bursts
 * on hitting the collision layer or on dealing damage. explode clears m_active so update stops,
 * disables the damager, and destroys the skull when the damage animation ends.
 */
using UnityEngine;

public class PyromancerSkull : Projectile
{
    public LayerMask m_collisionLayer;

    private float m_speed;
    private Vector2 m_direction;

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
        // Translate and check for collisions step by step
        if (m_active)
        {
            // The probe covers only half of this frame's travel. At 10 units/s and 0.1 s it checks
            // 0.5 units while the skull moves 1.
            RaycastHit2D hit = Physics2D.Raycast(this.position, m_direction, m_speed * 0.5f * p_deltaTime, m_collisionLayer);

            if (hit.transform != null && hit.transform != this.transform)
            {
                explode();
            }
            else
            {
                // Translate moves in local space, so the transform's rotation affects the path.
                transform.Translate(m_speed * m_direction * p_deltaTime);
            }
        }
    }

    public void explode()
    {
        m_speed = 0f;
        m_active = false;
        m_damager.active = false;
        
        m_animator.PlayWithCallBack("damage", destroy);
    }

    public void shoot(Vector2 p_direction, float p_speed)
    {
        m_speed = p_speed;
        m_direction = p_direction;
        // Upward shots are flipped vertically.
        scaleY = m_direction.y > 0f ? -1 : 1;
    }

    public override void OnDidDamage(HitBox p_hitBox)
    {
        explode();
    }
}
