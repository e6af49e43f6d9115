/*
 * Gives an entity a white flash overlay that follows the main renderer's sorting layer and sits
 * one sorting order above it. Each time the entity deals damage, OnDidDamage shows the overlay,
 * restarts a 0.2 s flash timer and punches the overlay's scale. update counts the timer up and
 * clears the overlay when the timer reaches the total.
 */
using DG.Tweening;
using UnityEngine;

public class Firefly : Entity
{
    public SpriteRenderer m_flashOverlay;
    private float m_totalFlashTime;
    private float m_flashTimer;

    private Tweener m_lightPunchTween;
    protected int m_upgradeLevel;

    public override void initialize()
    {
        base.initialize();

        m_animator.Play("idle");
        m_flashOverlay.color = Color.clear;
        m_totalFlashTime = 0.2f;
    }

    public virtual void setUpgradeLevel(int p_upgradeLevel)
    {
        m_upgradeLevel = p_upgradeLevel;
    }

    public virtual void setActive(bool p_active)
    {
        m_flashOverlay.enabled = p_active;
        m_shadowRenderer.enabled = p_active;
        m_renderer.enabled = p_active;
    }

    public virtual void setSortingLayer(string p_layer)
    {
        this.sortingLayer = p_layer;
        m_flashOverlay.sortingLayerName = p_layer;
    }

    public virtual void setSortingOrder(int p_sortingOrder)
    {
        this.sortingOrder = p_sortingOrder;
        m_flashOverlay.sortingOrder = p_sortingOrder + 1;
    }

    public override void update(float p_deltaTime)
    {
        base.update(p_deltaTime);

        // Resynced every frame, so the overlay stays above the sprite even if its sorting changes
        // elsewhere.
        m_flashOverlay.sortingLayerName = this.sortingLayer;
        m_flashOverlay.sortingOrder = this.sortingOrder + 1;

        // The timer is clamped at m_totalFlashTime, so after a flash this block is skipped until
        // the next hit resets it.
        if (m_flashTimer < m_totalFlashTime)
        {
            m_flashTimer += p_deltaTime;
            if (m_flashTimer >= m_totalFlashTime)
            {
                m_flashTimer = m_totalFlashTime;
                m_flashOverlay.color = Color.clear;
            }
        }
    }

    public override void OnDidDamage(HitBox p_hitBox)
    {
        base.OnDidDamage(p_hitBox);

        // A running punch is completed before a new one starts, so repeated hits do not stack
        // scale offsets.
        if (m_lightPunchTween != null && m_lightPunchTween.IsActive()) 
        {
            m_lightPunchTween.Kill(true);
        }

        m_flashTimer = 0.0f;
        m_flashOverlay.color = Color.white;
        m_lightPunchTween = m_flashOverlay.transform.DOPunchScale(Vector2.one * 0.2f, 0.2f, 1, 1.0f);
    }
}
