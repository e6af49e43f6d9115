/*
 * Serializable level-select position: the level and boss index, both starting at zero.
 */
using System;
using UnityEngine;

[System.Serializable]
public class LevelSelectMenuData
{
    public int currentLevelIndex;
    public int currentBossIndex;

    public LevelSelectMenuData()
    {
        currentLevelIndex = 0;
        currentBossIndex = 0;
    }
}
