/*
 * Moves a flame projectile along a direction and bursts it on contact. While moving, its x
 * position swings side to side around the column it was shot from. initialize keeps it still and
 * harmless until the spawn animation ends. shoot then sets speed, direction and swing amplitude,
 * and update either probes ahead and calls explode or moves the flame. OnDidDamage also leads to
 * explode, which plays a burnout animation and then calls destroy.
 */
using UnityEngine;

public class FlambeauFlame : Projectile
{
    public LayerMask m_collisionLayer;

    private float m_speed;
    private Vector2 m_direction;

    private float m_oscillateDir;
    private float m_initialOscillateDir;
    private float m_delta;

    private bool m_isSpawning;
    private float m_originX;

    public override void initialize()
    {
        base.initialize();

        m_isSpawning = true;
        m_damager.active = false;
        // The origin is captured here and again in shoot. Each frame update pins x to this origin
        // plus the swing, so any horizontal part of m_direction is overwritten.
        m_originX = this.position.x;

        m_animator.PlayWithCallBack("spawn", () =>
        {
            m_isSpawning = false;
            m_animator.Play("idle");
            m_damager.active = true;
        });
    }

    public override void update(float p_deltaTime)
    {
        // Translate and check for collisions step by step
        if (m_active && !m_isSpawning)
        {
            // The probe reaches the whole of this frame's travel, so a thin collider is
            // seen before it is stepped past.
            RaycastHit2D hit = Physics2D.Raycast(this.position, m_direction, m_speed * p_deltaTime, m_collisionLayer);

            if (hit.transform != null && hit.transform != this.transform)
            {
                explode();
            }
            else
            {
                // Use oscillation formula to keep moving this flame projectile side to side
                m_delta += p_deltaTime;
                // The swing is the sine of the time spent moving, times half the amplitude. With
                // an amplitude of 2, x ranges over origin ±1, and one full cycle takes about 6.28
                // seconds.
                m_oscillateDir = Mathf.Sin(m_delta) * 0.5f * m_initialOscillateDir;
                this.position += m_direction * m_speed * p_deltaTime;
                this.position = new Vector2(m_originX + m_oscillateDir, this.position.y);
            }
        }
    }

    public override void OnDidDamage(HitBox p_hitBox)
    {
        explode();
    }

    public void explode()
    {

        // Zeroing speed and clearing m_active stops update from moving or probing while the
        // burnout animation plays.
        m_speed = 0f;
        m_active = false;
        m_damager.active = false;

        m_animator.PlayWithCallBack("burnout", destroy);
    }

    public void shoot(float p_speed, Vector2 p_direction, float p_intialOscillateDir)
    {

        AudioController.Play("FireSpirit-SpawnSparks");

        m_speed = p_speed;
        m_direction = p_direction;
        m_initialOscillateDir = p_intialOscillateDir;
        m_originX = this.position.x;
    }
}
