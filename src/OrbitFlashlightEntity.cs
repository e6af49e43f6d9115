/*
 * Holds a list of orb entities that the one-argument applyFlashlight creates empty after the base
 * setup; the per-level helpers have empty bodies.
 */
using System.Collections.Generic;
using UnityEngine;

public class OrbitFlashlightEntity : FlashlightEntity
{
    protected List<Entity>  m_orbs;
    protected Transform     m_orbPrefab;

    public override void    applyFlashlight(GameDataEditor.GDEFlashlightData p_flashlightData)
    {
        base.applyFlashlight(p_flashlightData);
        m_orbs = new List<Entity>();
    }

    private void            applyForLevel1()
    {
    }

    private void            applyForLevel2()
    {
    }

    private void            applyForLevel3()
    {
    }
}
