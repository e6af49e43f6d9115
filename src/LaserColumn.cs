/*
 * Controls a laser column that can be switched on and off and, when m_shootsProjectiles is set,
 * fires bullets along the room's floors while its damager is active. activate shows the beam,
 * plays the spawn animation and tweens the particle alpha toward 1. OnActivate runs when that
 * animation ends, arms the damager and resets the firing cycle. deactivate tweens the alpha to 0
 * and hides the renderer once the dissipate animation ends. Update copies the tweened alpha into
 * the particle start colours, update runs the firing timer, and destroy bursts the live bullets
 * and drops the player handlers that stop and restart the beam loop sound.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

public class LaserColumn : Entity
{
    public bool m_shootsProjectiles;

    public Bullet m_projectilePrefab;

    public string m_beamLoopAudio;

    public List<ParticleSystem> m_particles;

    private bool m_animateAlpha;
    private float m_targetAlpha;
    private float m_particleAlpha;
    private Tweener m_alphaTween;

    private float m_shootDelay;
    private float m_shootTimer;
    private bool m_shooting;

    private int m_shootOffset;
    private int m_shootingSide;
    private float m_shootSpeed;

    private int[] m_currentFormation;
    private List<int[]> m_projectileFormations;

    private List<Bullet> m_projectiles;

    /// <summary>
    /// This tracks the intended beam state apart from the sound, so a player revive restarts the
    /// loop only if the beam was on.
    /// </summary>
    private bool m_beamActive;

    public override void initialize()
    {
        base.initialize();

        m_beamActive = false;
        m_animateAlpha = false;
        m_particleAlpha = 0;
        m_targetAlpha = 0f;
        m_damager.gameObject.SetActive(false);
        m_renderer.gameObject.SetActive(false);
        m_player.playerDeath += OnPlayerDeath;
        m_player.playerRevive += OnPlayerRevive;

        // Particles start fully transparent, matching m_particleAlpha of 0.
        for (int i = 0; i < m_particles.Count; i++)
        {
            ParticleSystem.MainModule lParticleMainModule = m_particles[i].main;
            lParticleMainModule.startColor = new Color(1, 1, 1, m_particleAlpha);
        }

        if (m_shootsProjectiles)
        {
            m_shooting = false;
            m_shootOffset = 0;
            m_shootSpeed = 2.5f;
            m_shootDelay = 0.9f;
            m_shootTimer = 0f;
            m_projectiles = new List<Bullet>();
            // Each formation holds one entry per floor index: floors marked 0 fire on the first
            // volley and floors marked 1 on the next. Every formation has two of each, so each
            // volley fires two bullets. {0,1,1,0} is listed twice, so it is drawn 2 times in 7.
            m_projectileFormations = new List<int[]>() { new int[] { 0, 1, 1, 0 }, new int[] { 1, 0, 1, 0 }, new int[] { 1, 1, 0, 0 }, new int[] { 1, 0, 0, 1 }, new int[] { 0, 1, 0, 1 }, new int[] { 0, 0, 1, 1 }, new int[] { 0, 1, 1, 0 } };
        }
    }

    private void OnPlayerDeath()
    {
        AudioController.Stop(m_beamLoopAudio);
    }

    private void OnPlayerRevive()
    {
        if (m_beamActive)
        {
            AudioController.Play(m_beamLoopAudio);
        }
    }

    public void activate()
    {
        m_damager.gameObject.SetActive(false);
        m_renderer.gameObject.SetActive(true);
        m_animator.PlayWithCallBack("spawn", OnActivate);
        m_animateAlpha = true;
        // Kill(true) first jumps the previous tween to its end value, so the new fade starts from
        // the old target. Deactivating mid-activate makes the alpha snap to 1 and then fade to 0.
        if (m_alphaTween != null && m_alphaTween.IsActive())
        {
            m_alphaTween.Kill(true);
        }
        m_targetAlpha = 1f;
        // The tween changes only the m_particleAlpha field over 1 s. Update pushes that value to
        // the particles while m_animateAlpha is set.
        m_alphaTween = DOTween.To(() => m_particleAlpha, x => m_particleAlpha = x, m_targetAlpha, 1f);

        m_beamActive = true;
        AudioController.Play(m_beamLoopAudio);
    }

    public void deactivate()
    {
        m_beamActive = false;

        // m_beamActive is cleared before this early return, so an inactive column still counts as
        // off when the player revives.
        if (!this.gameObject.activeSelf)
        {
            return;
        }

        AudioController.Stop(m_beamLoopAudio);

        // Without a damager, deactivate only stops the sound.
        if (m_damager)
        {
            m_damager.gameObject.SetActive(false);
            m_animator.PlayWithCallBack("dissipate", OnDeactivate);
            m_animateAlpha = true;
            if (m_alphaTween != null && m_alphaTween.IsActive())
            {
                m_alphaTween.Kill(true);
            }
            m_targetAlpha = 0f;
            m_alphaTween = DOTween.To(() => m_particleAlpha, x => m_particleAlpha = x, m_targetAlpha, 1f);
        }
    }

    private void OnActivate()
    {
        // A zero timer makes the first volley fire on the next update, and a zero offset makes
        // that volley draw a new formation.
        m_shootTimer = 0f;
        m_shootOffset = 0;
        m_damager.gameObject.SetActive(true);
        m_animator.Play("idle");
    }

    public override void update(float p_deltaTime)
    {
        // Firing is gated on the damager, so it starts only after the spawn animation and stops as
        // soon as deactivate turns the damager off.
        if (m_shootsProjectiles && m_damager.gameObject.activeSelf)
        {
            m_shootTimer -= p_deltaTime;

            if (m_shootTimer <= 0f)
            {
                m_shootTimer = m_shootDelay;
                // A column at positive x fires left (-1) and any other fires right. Bullets spawn
                // half a unit to that side.
                m_shootingSide = position.x > 0f ? -1 : 1;

                if (m_shootOffset == 0)
                {
                    // For example, formation {1,0,0,1} on side -1 fires on floors 1 and 2. 0.9 s
                    // later it fires on floors 0 and 3, and the next volley draws a fresh
                    // formation.
                    m_currentFormation = m_projectileFormations[UnityEngine.Random.Range(0, m_projectileFormations.Count)];

                    for (int i = 0; i < m_currentFormation.Length; i++)
                    {
                        if (m_currentFormation[i] == 0)
                        {
                            Room lRoom = m_gameController.currentRoom;
                            float lYPos = lRoom.getFloorYPos(i);
                            float lXPos = position.x + 0.5f * m_shootingSide;

                            Bullet lBullet = lRoom.spawnProjectile<Bullet>(m_projectilePrefab.gameObject, true);
                            lBullet.position = new Vector2(lXPos, lYPos);
                            lBullet.shootDefault(m_shootSpeed, Vector2.right * m_shootingSide, false);
                            m_projectiles.Add(lBullet);
                        }
                    }
                    m_shootOffset = 1;
                }
                else
                {
                    for (int i = 0; i < m_currentFormation.Length; i++)
                    {
                        if (m_currentFormation[i] == 1)
                        {
                            Room lRoom = m_gameController.currentRoom;
                            float lYPos = lRoom.getFloorYPos(i);
                            float lXPos = position.x + 0.5f * m_shootingSide;

                            Bullet lBullet = lRoom.spawnProjectile<Bullet>(m_projectilePrefab.gameObject, true);
                            lBullet.position = new Vector2(lXPos, lYPos);
                            lBullet.scaleX = m_shootingSide * -1;
                            lBullet.shootDefault(m_shootSpeed, Vector2.right * m_shootingSide, false);
                            m_projectiles.Add(lBullet);
                        }
                    }
                    m_shootOffset = 0;
                }
            }
        }
    }

    protected override void Update()
    {
        base.Update();

        if (m_animateAlpha)
        {
            for (int i = 0; i < m_particles.Count; i++)
            {
                ParticleSystem.MainModule lParticleMainModule = m_particles[i].main;
                lParticleMainModule.startColor = new Color(1, 1, 1, m_particleAlpha);
            }

            // This stops updating the colours once the alpha reaches its target. The epsilon test
            // works because a completed DOTween tween writes its exact end value.
            if (Math.Abs(m_targetAlpha - m_particleAlpha) <= float.Epsilon)
            {
                m_animateAlpha = false;
            }
        }
    }

    public override void destroy()
    {
        // Only shooting columns create the bullet list, hence the null check. Bullets whose
        // objects are already inactive are skipped.
        if (m_projectiles != null)
        {
            for (int i = 0; i < m_projectiles.Count; i++)
            {
                if (m_projectiles[i] != null && m_projectiles[i].gameObject.activeSelf)
                {
                    m_projectiles[i].explode();
                }
            }
        }

        // Unsubscribing stops the player events from calling into a destroyed column.
        m_player.playerDeath -= OnPlayerDeath;
        m_player.playerRevive -= OnPlayerRevive;
        AudioController.Stop(m_beamLoopAudio);
        base.destroy();
    }

    private void OnDeactivate()
    {
        m_renderer.gameObject.SetActive(false);
    }

    protected override void createShadow()
    {
    }
}
