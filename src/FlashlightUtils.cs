/*
 * Finds a flashlight upgrade row by key and level. The upgrade table is loaded from GDEDataManager
 * on first access and then cached in a static list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameDataEditor;

public static class FlashlightUtils
{
    private static List<GDEFlashlightUpgradesData> m_flashlightUpgrades;
    private static List<GDEFlashlightUpgradesData> flashlightUpgrades
    {
        get
        {
            if (m_flashlightUpgrades == null)
            {
                m_flashlightUpgrades = GDEDataManager.GetAllItems<GDEFlashlightUpgradesData>();
            }
            return m_flashlightUpgrades;
        }
    }

    public static GDEFlashlightUpgradesData getFlashlightUpgrade(string p_key, int p_level)
    {
        // Builds keys such as "lamp_Level_3". Find returns null when no row matches that key.
        string upgradeKey = String.Format("{0}_Level_{1}", p_key, p_level);
        GDEFlashlightUpgradesData upgradeData = flashlightUpgrades.Find(x => x.Key == upgradeKey);
        return upgradeData;
    }
}
