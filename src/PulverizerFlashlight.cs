/*
 * Alternates between charging and recharging on a countdown fed by update. While charging, a
 * charge effect plays and an overlay copying the player's sprite blinks faster as the countdown
 * nears zero, cycling through a list of colours. At zero a grenade is thrown ahead of the player,
 * and both visuals hide for the recharge delay. Upgrade level sets the charge time, the recharge
 * time and the grenade's pillar duration.
 */
using System;
using UnityEngine;

public class PulverizerFlashlight : RegularFlashlight
{
    public const float      FIREBALL_SPEED = 6f;

    public SpriteCopier     m_molliChargeOverlay;
    public SpriteAnimation  m_molliChargeEffect;
    public Projectile       m_molliGrenade;
    public Transform        m_grenadeSpawnPoint;

    private bool            m_recharging;
    private float           m_timer;
    private float           m_interval;
    private float           m_maxBlinkInterval;
    private float           m_minBlinkInterval;
    private float           m_shootDelay;
    private float           m_rechargeDelay;
    private float           m_pillarDuration;
    private int             m_overlayIndex;
    private bool            m_overlayState;
    private Color[]         m_chargeColors;

    public override void    applyFlashlight(GameDataEditor.GDEFlashlightData p_flashlightData)
    {
        base.applyFlashlight(p_flashlightData);
        m_recharging = false;

        // The blink period slides from m_maxBlinkInterval at full charge time down to
        // m_minBlinkInterval at zero.
        m_minBlinkInterval = 0.2f;
        m_maxBlinkInterval = 2f;

        m_overlayIndex = 0;
        m_overlayState = false;
        m_molliChargeOverlay.m_rendererToCopy = m_player.spriteRenderer;
        m_molliChargeEffect.spriteRenderer.enabled = false;
        m_molliChargeOverlay.spriteRenderer.enabled = false;
        m_chargeColors = new Color[] {
            ColorUtils.ToColor("#fd87b8"),
            ColorUtils.ToColor("#fff275"),
            ColorUtils.ToColor("#b34ceb"),
            ColorUtils.ToColor("#fff275")
        };

        // Levels 1 and 2 share timings, level 3 only lengthens the pillar, and any other level, 4
        // included, gets the shortest cycle.
        if (m_upgradeLevel == 1)
        {
            m_shootDelay = 4f;
            m_rechargeDelay = 2f;
            m_pillarDuration = 1.5f;
        }
        else if (m_upgradeLevel == 2)
        {
            m_shootDelay = 4f;
            m_rechargeDelay = 2f;
            m_pillarDuration = 1.5f;
        }
        else if (m_upgradeLevel == 3)
        {
            m_shootDelay = 4f;
            m_rechargeDelay = 2f;
            m_pillarDuration = 2.5f;
        }
        else
        {
            m_shootDelay = 3f;
            m_rechargeDelay = 1f;
            m_pillarDuration = 2.5f;
        }
        // The first cycle starts in the charging phase with a full shoot delay.
        m_timer = m_shootDelay;
    }

    public override void applyFlashlightForPreview(GameDataEditor.GDEFlashlightData p_flashlightData, int p_upgradeLevel, SpriteAnimation p_playerAnimator)
    {
        base.applyFlashlightForPreview(p_flashlightData, p_upgradeLevel, p_playerAnimator);
        m_timer = m_shootDelay;
        m_recharging = false;

        m_minBlinkInterval = 0.2f;
        // Preview blinks with a shorter maximum period than the game: 1.2 seconds instead of 2.
        m_maxBlinkInterval = 1.2f;

        m_molliChargeOverlay.m_rendererToCopy = p_playerAnimator.spriteRenderer;
        m_molliChargeEffect.spriteRenderer.enabled = false;
        m_molliChargeOverlay.spriteRenderer.enabled = false;
    }

    public override void    update(float p_deltaTime)
    {
        m_timer -= p_deltaTime;

        if (m_timer <= 0)
        {
            if (m_recharging)
            {
                // The timer is reset to a full delay rather than carried over, so any overshoot
                // past zero is dropped.
                m_timer = m_shootDelay;
                m_recharging = false;
                m_molliChargeEffect.spriteRenderer.enabled = true;
                m_molliChargeOverlay.spriteRenderer.enabled = true;
            }
            else
            {
                m_timer = m_rechargeDelay;
                m_recharging = true;
                shootFireball();
                m_molliChargeEffect.spriteRenderer.enabled = false;
                m_molliChargeOverlay.spriteRenderer.enabled = false;
            }
        }

        if (m_recharging == false)
        {
            // The effect switches to its fast clip in the last half second of charging.
            if (m_timer < 0.5)
            {
                if (!m_molliChargeEffect.currentAnimationName.Equals("fast"))
                {
                    m_molliChargeEffect.Play("fast");
                }
            }
            else
            {
                if (!m_molliChargeEffect.currentAnimationName.Equals("normal"))
                {
                    m_molliChargeEffect.Play("normal");
                }
            }

            // Example at level 1 (shoot delay 4): with 2 seconds left the period is 0.2 + 0.5 ×
            // 1.8 = 1.1; with 4 seconds left it is 2.0, and at 0 it is 0.2.
            m_interval = m_minBlinkInterval + (m_timer / m_shootDelay) * (m_maxBlinkInterval - m_minBlinkInterval);
            m_overlayState = m_molliChargeOverlay.spriteRenderer.enabled;
            // PingPong rises from 0 to the period and back again, so the overlay is lit for the
            // upper half of each swing.
            m_molliChargeOverlay.spriteRenderer.enabled = Mathf.PingPong(Time.time, m_interval) > m_interval / 2f;

            if (m_molliChargeEffect.enabled == true)
            {
                m_molliChargeEffect.spriteRenderer.enabled = true;
            }

            // A colour is picked only when the overlay switches from off to on, so each blink
            // shows the next colour, wrapping to the first after the last.
            if (m_overlayState == false && m_molliChargeOverlay.spriteRenderer.enabled == true)
            {
                m_molliChargeOverlay.spriteRenderer.color = m_chargeColors[m_overlayIndex];
                m_overlayIndex += 1;

                if (m_overlayIndex >= m_chargeColors.Length)
                {
                    m_overlayIndex = 0;
                }
            }
            m_overlayState = m_molliChargeOverlay.spriteRenderer.enabled;
        }
    }

    public override void    setActive(bool p_active)
    {
        base.setActive(p_active);
        // During recharge the charge visuals stay hidden whatever the active state, so they do not
        // reappear before the next charge begins.
        if (!m_recharging)
        {
            m_molliChargeEffect.spriteRenderer.enabled = p_active;
            m_molliChargeOverlay.spriteRenderer.enabled = p_active;
        }
    }

    private void            shootFireball()
    {
        AudioController.Play("Spawn-Other");
        Grenade _grn = m_gameController.currentRoom.spawnProjectile<Grenade>(m_molliGrenade.gameObject, true);
        _grn.position = m_grenadeSpawnPoint.position;
        // The grenade sprite is mirrored to the player's facing, and the same value sets the sign
        // of the horizontal force below.
        _grn.scaleX = m_player.facingDireciton;
        _grn.m_pillarDuration = m_pillarDuration;
        float horizOffset = 0.25f;
        // Example: facing right (1) gives a force of (0.75, 1.25); facing left (−1) gives (−0.75,
        // 1.25). The horizontal offset reduces the magnitude either way, so throws are symmetric.
        Vector2 forceVec = new Vector2(m_player.facingDireciton * (1 - horizOffset), 1 + horizOffset);
        _grn.shootBody(FIREBALL_SPEED, forceVec);
    }
}
