/*
 * Reads level-progression rows from the game data, which are cached in a static list on first
 * access. It maps a player level to its row and a flashlight to the level that unlocks it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameDataEditor;

public static class PlayerUtils
{
    private static List<GDELevelProgressionData> m_levelProgressData;
    public static List<GDELevelProgressionData> levelProgress
    {
        get
        {
            if(m_levelProgressData == null)
            {
                m_levelProgressData = GDEDataManager.GetAllItems<GDELevelProgressionData>();
            }
            return m_levelProgressData;
        }
    }

    /// <summary>
    /// Levels above 40 all share the "Level41" row: 57 becomes "Level41", while 12 stays "Level12".
    /// Returns null if no row has that key.
    /// </summary>
    public static GDELevelProgressionData getLevelProgressData(int p_level)
    {
        if (p_level > 40)
        {
            p_level = 41;
        }

        string levelProgressKey = String.Format("Level{0}", p_level);
        GDELevelProgressionData levelProgressionData = levelProgress.Find(x => x.Key == levelProgressKey);
        return levelProgressionData;
    }

    /// <summary>
    /// Scans every row, so when several rows reward the same flashlight the last one wins. A row
    /// keyed "Level12" gives 12. Returns 0 when no row matches, and int.Parse throws if a key holds
    /// anything beyond "Level" and digits.
    /// </summary>
    public static int getFlashlightUnlockLevel(string p_flashlightkey)
    {
        int level = 0;
        for(int i = 0; i < levelProgress.Count; i++)
        {
            if(levelProgress[i].flashlightReward == p_flashlightkey)
            {
                level = int.Parse(levelProgress[i].Key.Replace("Level", string.Empty));
            }
        }
        return level;
    }
}
