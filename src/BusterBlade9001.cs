using UnityEngine;

/// <summary>
/// A blade held in place of a flashlight. Its damager hurts what it touches, and each hit starts a
/// slash: the blade's own animator plays the slash clip, whose events (through
/// BusterBladeAnimationEvents) launch a slash effect forward and end the slash. Outside a slash
/// the blade copies the player's run frames.
/// </summary>
public class BusterBlade9001 : FlashlightEntity
{
    /// <summary>
    /// The longest a slash lasts when its clip never sends the end event.
    /// </summary>
    public const float MAX_SLASH_TIME = 0.5f;

    public BusterBladeAnimationEvents m_bladeEvents;
    public SlashEffect m_slashEffectPrefab;
    public float m_slashDistance = 2f;
    public float m_slashDuration = 0.25f;

    private bool m_slashing;
    private float m_slashTimer;

    public bool slashing
    {
        get { return m_slashing; }
    }

    public override void applyFlashlight(GameDataEditor.GDEFlashlightData p_flashlightData, int p_upgradeLevel)
    {
        base.applyFlashlight(p_flashlightData, p_upgradeLevel);
        // Held by the player's sprite, so it turns with the player.
        transform.SetParent(m_player.animator.transform);
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;

        m_slashing = false;
        m_bladeEvents.initialize(m_player.animator, this);
    }

    public override void applyFlashlightForPreview(GameDataEditor.GDEFlashlightData p_flashlightData, int p_upgradeLevel, SpriteAnimation p_playerAnimator)
    {
        base.applyFlashlightForPreview(p_flashlightData, p_upgradeLevel, p_playerAnimator);
        m_slashing = false;
        m_bladeEvents.initialize(p_playerAnimator, this);
    }

    public override void setActive(bool p_active)
    {
        base.setActive(p_active);
        m_bladeEvents.m_renderer.enabled = p_active;
    }

    public override void setDamager(bool p_active)
    {
        m_damager.active = p_active;
    }

    public override void update(float p_deltaTime)
    {
        base.update(p_deltaTime);

        if (m_slashing)
        {
            m_slashTimer += p_deltaTime;
            if (m_slashTimer >= MAX_SLASH_TIME)
            {
                slashEnd();
            }
        }
    }

    public override void OnDidDamage(HitBox p_hitBox)
    {
        base.OnDidDamage(p_hitBox);

        if (!m_slashing)
        {
            m_slashing = true;
            m_slashTimer = 0f;
            m_bladeEvents.m_animator.enabled = true;
            m_bladeEvents.m_animator.Play("slash");
        }
    }

    /// <summary>
    /// Sends a slash effect from the blade in the direction the player faces.
    /// </summary>
    public void spawnSlashEffect()
    {
        int facing = m_player.facingDireciton;
        SlashEffect slash = m_gameController.currentRoom.spawnProjectile<SlashEffect>(m_slashEffectPrefab.gameObject);
        slash.position = position;
        slash.scaleX = facing;
        slash.move(m_slashDistance, Vector2.right * facing, m_slashDuration);
    }

    public void slashEnd()
    {
        m_slashing = false;
        m_bladeEvents.m_animator.Play("idle");
    }
}
