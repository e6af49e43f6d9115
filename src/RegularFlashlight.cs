/*
 * A flashlight attached to the player's animator, made of a flashlight sprite, a beam and an
 * overlay that flashes and punches in scale when a hit is reported through OnDidDamage.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class RegularFlashlight : FlashlightEntity
{
    public SpriteRenderer   m_flashlight;
    public SpriteRenderer   m_lightBeam;
    public SpriteRenderer   m_lightBeamOverlay;

    private float           m_totalFlashTime;
    private float           m_flashTimer;
    private Tweener         m_lightPunchTween;

    public override void    applyFlashlight(GameDataEditor.GDEFlashlightData p_flashlightData, int p_upgradeLevel)
    {
        base.applyFlashlight(p_flashlightData, p_upgradeLevel);
        // The local transform is reset after reparenting so the flashlight sits at the animator's
        // origin at unit scale.
        transform.SetParent(m_player.animator.transform);

        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;
        scaleX = 1f;
        m_lightBeamOverlay.color = Color.clear;
        m_totalFlashTime = 0.2f;

        // The heart drop bonus is added to the shared game state, and only for this one flashlight
        // key at levels 3 (+0.05) and 4 (+0.1).
        if (m_flashlightData.Key.Equals(GameDataEditor.GDEItemKeys.Flashlight_MollisFlashlight))
        {
            if(m_upgradeLevel == 3)
            {
                m_gameController.gameState.heartDropMultiplier += 0.05f;
            }
            else if(m_upgradeLevel == 4)
            {
                m_gameController.gameState.heartDropMultiplier += 0.1f;
            }
        }
    }

    public override void    setActive(bool p_active)
    {
        // This replaces the base toggle without calling it, so every part, including the shadow,
        // is switched here.
        m_flashlight.enabled = p_active;
        m_lightBeam.enabled = p_active;
        m_lightBeamOverlay.enabled = p_active;
        m_shadowRenderer.enabled = p_active;
    }

    public override void    setSortingOrder(int p_order)
    {
        base.setSortingOrder(p_order);
        // Example with order 10: flashlight at 9, beam at 10, overlay at 11.
        m_flashlight.sortingOrder = p_order - 1;
        m_lightBeam.sortingOrder = p_order;
        m_lightBeamOverlay.sortingOrder = p_order + 1;
    }

    public override void    setSortingLayer(string p_name)
    {
        base.setSortingLayer(p_name);
        m_flashlight.sortingLayerName = p_name;
        m_lightBeam.sortingLayerName = p_name;
        m_lightBeamOverlay.sortingLayerName = p_name;
    }

    public override void    setDamager(bool p_active)
    {
        m_damager.active = p_active;
    }

    public override void    OnDidDamage(HitBox p_hitBox)
    {
        m_flashTimer = 0f;
        m_lightBeamOverlay.color = Color.white;

        if (m_lightPunchTween != null && m_lightPunchTween.IsActive())
        {
            // Completing the running punch first returns the overlay to its original scale, so a
            // new punch does not start from a scale left partway through the previous one.
            m_lightPunchTween.Kill(true);
        }

        m_lightPunchTween = m_lightBeamOverlay.transform.DOPunchScale((Vector2.one * 0.5f), 0.2f, 1, 1f).OnComplete(() =>
        {
            m_lightBeamOverlay.color = Color.clear;
        });
    }
}
