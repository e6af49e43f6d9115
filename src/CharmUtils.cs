/*
 * Looks up per-level charm upgrade rows and fills charm description templates with that level's
 * values. The upgrade table is read from GDEDataManager on first use and cached in a static list,
 * so every lookup after that searches the same list in memory. ToDescription takes a charm's
 * template text and the level held in its CharmState, then passes both to
 * replacePropertiesWithValues. That method swaps each known "{name}" placeholder for the matching
 * field of the upgrade row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameDataEditor;

public static class CharmUtils
{
    /// <summary>
    /// Holds the cached upgrade table; it stays null until the charmUpgradeData getter runs the
    /// first time.
    /// </summary>
    private static List<GDECharmUpgradesData> m_charmUpgradeData;
    /// <summary>
    /// Loads the table once and then returns the same list, so rows added to the game data later
    /// are not seen.
    /// </summary>
    private static List<GDECharmUpgradesData> charmUpgradeData
    {
        get
        {
            if (m_charmUpgradeData == null)
            {
                m_charmUpgradeData = GDEDataManager.GetAllItems<GDECharmUpgradesData>();
            }
            return m_charmUpgradeData;
        }
    }

    /// <summary>
    /// Returns null when no row has the built key, because List.Find gives the default value when
    /// nothing matches.
    /// </summary>
    public static GDECharmUpgradesData getCharmUpgradeData(string p_charmId, int p_level)
    {
        // Builds keys such as "myCharm_Level_2" from the id "myCharm" and level 2; rows must use
        // exactly this pattern to be found.
        string upgradeKey = String.Format("{0}_Level_{1}", p_charmId, p_level);
        GDECharmUpgradesData upgradeData = charmUpgradeData.Find(x => x.Key == upgradeKey);
        return upgradeData;
    }

    /// <summary>
    /// Uses the charm's Key as the upgrade id, so upgrade rows must be keyed by the charm key
    /// followed by "_Level_" and the level.
    /// </summary>
    public static string ToDescription(this GDECharmData p_data, CharmState p_state)
    {
        string description = p_data.description;
        return description.replacePropertiesWithValues(p_data.Key, p_state.level);
    }

    /// <summary>
    /// Strings are immutable, so each Replace returns a new string that is assigned back.
    /// Placeholders that are not in the text are left untouched. If no upgrade row matches the key
    /// and level, upgradeData is null and the first field access throws.
    /// </summary>
    public static string replacePropertiesWithValues(this string description, string p_key, int p_level)
    {
        GDECharmUpgradesData upgradeData = getCharmUpgradeData(p_key, p_level);
        // The absolute value turns a negative modifier into a positive number, so text such as
        // "-{heartsModifier}" can hold the sign: a modifier of -1 is shown as "1".
        description = description.Replace("{heartsModifier}", Mathf.Abs(upgradeData.heartsModifier).ToString());        
        description = description.Replace("{soulHeartModifier}", Mathf.Abs(upgradeData.soulHeartModifier).ToString());
        description = description.Replace("{soulHeartModifier}", Mathf.Abs(upgradeData.soulHeartModifier).ToString());        
        description = description.Replace("{heartDropMultiplier}", upgradeData.heartDropMultiplier.ToString());
        description = description.Replace("{healAfterRoomAmount}", upgradeData.healAfterRoomAmount.ToString());
        description = description.Replace("{ectoplasmDropMultiplier}", upgradeData.ectoplasmDropMultiplier.ToString());
        description = description.Replace("{heartDrainMultiplier}", upgradeData.heartDrainMultiplier.ToString());
        description = description.Replace("{healAfterRoom}", upgradeData.healAfterRoom.ToString());
        description = description.Replace("{reviveOnDeath}", upgradeData.reviveOnDeath.ToString());
        description = description.Replace("{invincibilityTimeMultiplier}", upgradeData.invincibilityTimeMultiplier.ToString());
        description = description.Replace("{soulHeartDropMultiplier}", upgradeData.soulHeartDropMultiplier.ToString());
        description = description.Replace("{chainDrainMultiplier}", upgradeData.chainDrainMultiplier.ToString());
        description = description.Replace("{fireProof}", upgradeData.fireProof.ToString());
        description = description.Replace("{poisonProof}", upgradeData.poisonProof.ToString());
        description = description.Replace("{fireDamageMultiplier}", upgradeData.fireDamageMultiplier.ToString());
        description = description.Replace("{poisonDamageMultiplier}", upgradeData.poisonDamageMultiplier.ToString());
        description = description.Replace("{physicalDamageMultiplier}", upgradeData.physicalDamageMultiplier.ToString());
        description = description.Replace("{projectileDamageMultiplier}", upgradeData.projectileDamageMultiplier.ToString());
        description = description.Replace("{speedMultiplier}", upgradeData.speedMultiplier.ToString());
        description = description.Replace("{bossHealthMultiplier}", upgradeData.bossHealthMultiplier.ToString());
        description = description.Replace("{slippery}", upgradeData.slippery.ToString());
        description = description.Replace("{poisonBody}", upgradeData.poisonBody.ToString());
        description = description.Replace("{bubbleGumShield}", upgradeData.bubbleGumShield.ToString());
        description = description.Replace("{candiesEnabled}", upgradeData.candiesEnabled.ToString());
        description = description.Replace("{cursesEnabled}", upgradeData.cursesEnabled.ToString());
        description = description.Replace("{heartCollectedMultiplier}", upgradeData.heartCollectedMultiplier.ToString());
        // Shows a fraction as a whole percent: 0.25 becomes 25.0 and is rounded to 25.
        description = description.Replace("{noDamagePercentChance}", Mathf.RoundToInt(upgradeData.noDamagePercentChance * 100.0f).ToString(""));
        description = description.Replace("{flashlightDestroysProjectiles}", upgradeData.flashlightDestroysProjectiles.ToString());
        description = description.Replace("{soulRemovalAfterRoom}", upgradeData.soulRemovalAfterRoom.ToString());
        description = description.Replace("{soulGainFromEating}", upgradeData.soulGainFromEating.ToString());
        description = description.Replace("{dropEmberStepCount}", upgradeData.dropEmberStepCount.ToString());
        description = description.Replace("{bubbleGumShieldHealth}", upgradeData.bubbleGumShieldHealth.ToString());
        description = description.Replace("{enemyDestroyCount}", upgradeData.enemyDestroyCount.ToString());
        description = description.Replace("{ectoplasmNumber}", upgradeData.ectoplasmNumber.ToString());
        description = description.Replace("{soulNumber}", upgradeData.soulNumber.ToString());
        // Uses the same percent conversion as the no-damage chance, so an xp bonus of 0.1 is shown
        // as 10.
        description = description.Replace("{xpPercentBonus}", Mathf.RoundToInt(upgradeData.xpPercentBonus * 100.0f).ToString(""));
        return description;
    }
}
