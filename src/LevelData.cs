using System;
using UnityEngine;

/// <summary>
/// The player's level and the xp gathered towards the next one. ExperienceBar moves the xp and
/// calls levelUp; the rewards of each level come from the LevelProgression rows.
/// </summary>
[System.Serializable]
public class LevelData
{
    /// <summary>
    /// Xp asked for each level: a player at level n needs n times this to reach level n + 1.
    /// </summary>
    public const int XP_PER_LEVEL = 250;

    /// <summary>
    /// Levels above this share one requirement, as they share the "Level41" progression row in
    /// PlayerUtils.getLevelProgressData.
    /// </summary>
    public const int LAST_PROGRESSION_LEVEL = 41;

    public int level;
    public int xp;

    public LevelData()
    {
        level = 1;
        xp = 0;
    }

    /// <summary>
    /// Keeps a loaded save within the values the xp bars can show.
    /// </summary>
    public void initialize()
    {
        if (level < 1)
        {
            level = 1;
        }

        if (xp < 0)
        {
            xp = 0;
        }
    }

    /// <summary>
    /// Xp a player at p_level has to pass to level up. The progression rows hold only rewards, so
    /// the amount follows the callers: ExperienceBar levels up while the xp is strictly above this
    /// and takes it off each time, so it has to stay above 0 at every level or the loop never ends;
    /// the tutorial forces getXpNeededForLevel(2) onto a level 1 player to give them a level, so
    /// level 2 asks more than level 1. It grows by XP_PER_LEVEL a level (Level2 250, Level10 2500)
    /// and stops growing past level 40, like the rows.
    /// </summary>
    public int getXpNeededForLevel(int p_level)
    {
        int progressionLevel = Mathf.Clamp(p_level, 1, LAST_PROGRESSION_LEVEL);
        return progressionLevel * XP_PER_LEVEL;
    }

    /// <summary>
    /// The xp left over is set by the caller; the level's rewards are given by LevelUpRewardPopup.
    /// </summary>
    public void levelUp()
    {
        level++;
    }
}
