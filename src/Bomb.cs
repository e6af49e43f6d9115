/*
 * Runs a timed explosive. initialize resets the fuse and switches the damager off, then plays a
 * spawn animation or goes straight to idle. Once OnSpawn starts the countdown, update may swap in
 * a second idle, and it calls explode when the timer reaches m_explosionTime. The explosion
 * animation's key-frame callback switches the damager on at one chosen frame, shakes the screen
 * and may place flame pillars. On the animation's last frame it switches the damager off and
 * removes the bomb.
 */
using DG.Tweening;
using UnityEngine;

public class Bomb : Entity
{
    public float m_explosionTime;

    [Header("Options")]
    [Space]
    public bool m_spawns = false;
    [Space]
    public bool m_useSecondIdle = false;
    public float m_secondIdleAtTime = 0.0f;
    public string m_secondIdleName;
    [Space]
    public int explosionFrameToActivateDamager = 0;
    [Space]
    public bool m_spawnFlamePillars = false;

    /// <summary>
    /// Set only by OnSpawn, so time spent in the spawn animation does not count toward the fuse.
    /// </summary>
    private bool m_countDown = false;
    private float m_explosionTimer = 0.0f;

    public override void initialize()
    {
        base.initialize();

        m_countDown = false;
        m_explosionTimer = 0.0f;

        Utils.setActive(m_damager, false);

        if(m_spawns)
        {
            m_animator.PlayWithCallBack("spawn", OnSpawn);
        }
        else
        {
            OnSpawn();
        }
    }

    private void OnSpawn()
    {
        m_countDown = true;
        m_explosionTimer = 0.0f;

        m_animator.Play("idle");
    }

    public override void update(float p_deltaTime)
    {
        base.update(p_deltaTime);

        if (m_countDown)
        {
            m_explosionTimer += p_deltaTime;

            // The name check stops the second idle from restarting on every frame after
            // m_secondIdleAtTime has passed.
            if(m_useSecondIdle && m_explosionTimer >= m_secondIdleAtTime && !m_animator.currentAnimationName.Equals(m_secondIdleName))
            {
                m_animator.Play(m_secondIdleName);
            }

            if(m_explosionTimer >= m_explosionTime)
            {
                explode();
            }
        }
    }

    public void explode()
    {
        // Clearing the flag first stops update from calling explode again on later frames while
        // the explosion plays.
        m_countDown = false;

        m_animator.PlayWithOnKeyFrameEvent("explode", onExplosionUpdate);
    }

    private void spawnFlamePillars()
    {
        float delay = 0.0f;

        Vector2 position = new Vector2(this.position.x + 0.5f, this.position.y);
        // Pillars are placed 0.5 apart to the right until x reaches 2, and each one activates 0.1
        // s after the one before it. For example, from x = 0.2 they land at 0.7, 1.2 and 1.7 with
        // delays of 0, 0.1 and 0.2.
        while (position.x < 2.0f)
        {
            FlamePillar fp = m_gameController.currentRoom.spawnUsingPrefabName<FlamePillar>("MolliFlamePillar");
            fp.position = position;
            fp.m_deathAfterDespawn = true;
            fp.m_activateAfterTime = true;
            fp.m_timeToActivate = delay;
            Utils.setActive(fp, false);

            position.x += 0.5f;
            delay += 0.1f;
        }

        delay = 0.0f;

        // The same pattern mirrored to the left, stopping at x = -2, with the delay restarted from
        // zero.
        position = new Vector2(this.position.x - 0.5f, this.position.y);
        while (position.x > -2.0f)
        {
            FlamePillar fp = m_gameController.currentRoom.spawnUsingPrefabName<FlamePillar>("MolliFlamePillar");
            fp.position = position;
            fp.m_deathAfterDespawn = true;
            fp.m_activateAfterTime = true;
            fp.m_timeToActivate = delay;
            Utils.setActive(fp, false);

            position.x -= 0.5f;
            delay += 0.1f;
        }
    }

    private void onExplosionUpdate(int frame)
    {
        if(frame == explosionFrameToActivateDamager)
        {
            AudioController.Play("PumpkinBomb");
            Utils.setActive(m_damager, true);
            m_effectsController.HitStopWithScreenShake(0.003f, 2);

            if (m_spawnFlamePillars)
            {
                spawnFlamePillars();
            }
        }

        // The last frame of the current animation ends the bomb, whether or not the damager frame
        // came first.
        if(frame == m_animator.GetFrameCount() - 1)
        {
            Utils.setActive(m_damager, false);

            preDestroy();
            destroy();
        }
    }

}
