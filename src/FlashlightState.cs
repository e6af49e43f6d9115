using System;
using System.Collections.Generic;
using System.Linq;

using GameDataEditor;

/// <summary>
/// Models the data for flashlights
/// </summary>
[Serializable]
public class FlashlightState {

    /// <summary>
    /// Id of the flashlight
    /// </summary>
    public string id;

    /// <summary>
    /// States whether this flashlight is  locked
    /// </summary>
    public bool locked;

    /// <summary>
    /// States whether this flashlight has been purchased yet
    /// </summary>
    public bool purchased;

    /// <summary>
    /// Latest level of the flashlight
    /// </summary>
    public int level;

    /// <summary>
    /// Total amount of upgrades available for the current state
    /// </summary>
    public int upgrades;

    public List<string> charms;

    /// <summary>
    /// Constructor
    /// </summary>
    public FlashlightState() {
        id = string.Empty;
        locked = true;
        purchased = false;
        level = 1;
        charms = new List<string>();
    }

    /// <summary>
    /// Determines whether flashlight is locked by checking the player level and reward
    /// </summary>
    public void initialize() {
        // Never locks again: an unlocked flashlight stays unlocked even if the level data changes.
        if (!locked) {
            return;
        }

        GDEFlashlightData data = new GDEFlashlightData(id);
        // Flashlights no level reward names stay locked here.
        GDELevelProgressionData progressData = PlayerUtils.levelProgress.Find(x => x.flashlightReward == data.Key);
        if (progressData == null) {
            return;
        }

        string requiredLevelString = progressData.Key.Replace("Level", string.Empty);
        int requiredLevel;
        if (int.TryParse(requiredLevelString, out requiredLevel)) {
            ApplicationController applicationController = Singleton<ApplicationController>.Instance;
            DataController dataController = applicationController.getController<DataController>();
            PlayerData playerData = dataController.playerData;
            if (playerData.levelData.level >= requiredLevel) {
                locked = false;
            }
        }
    }

    public void setId(string p_id) {
        id = p_id;

        // Counts entries after upgrade 1, as CharmState does, but level is not clamped to the new
        // count.
        upgrades = 0;
        int currentUpgrade = 1;
        GDEFlashlightUpgradesData upgradeData = FlashlightUtils.getFlashlightUpgrade(id, currentUpgrade);
        while (upgradeData != null) {
            currentUpgrade++;
            upgradeData = FlashlightUtils.getFlashlightUpgrade(id, currentUpgrade);
            if (upgradeData != null) {
                upgrades++;
            }
        }

        if (charms != null && charms.Count > 0) {
            // Removes duplicate charm ids that may come from saved data; order of first appearance
            // stays.
            charms = charms.Distinct().ToList();
        }
    }

    /// <summary>
    /// Calculates the upgrade price for this flashlight at the current level
    /// </summary>
    /// <returns>Upgrade price</returns>
    public int getUpgradePrice() {
        // Unlike charms this uses the current level: RARE at level 2 costs 750 * 2 = 1500. Unknown
        // rarity costs 0.
        int price = 0;
        GDEFlashlightData data = new GDEFlashlightData(id);
        switch (data.rarity) {
            case "COMMON": {
                    price = 500 * level;
                    break;
                }
            case "RARE": {
                    price = 750 * level;
                    break;
                }
            case "EPIC": {
                    price = 1000 * level;
                    break;
                }
        }
        return price;
    }
}
