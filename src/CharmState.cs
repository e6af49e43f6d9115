using System;

using GameDataEditor;

/// <summary>
/// Implements the modelling data for charms
/// </summary>
[Serializable]
public class CharmState {

    /// <summary>
    /// Id of the charm
    /// </summary>
    public string id;

    /// <summary>
    /// Current level of the charm
    /// </summary>
    public int level;

    /// <summary>
    /// Total amount of upgrades available for the charm
    /// </summary>
    public int upgrades;

    /// <summary>
    /// States whether the player owns the charm
    /// </summary>
    public bool purchased;

    public bool hidden;

    public bool isNew;

    /// <summary>
    /// Holds the description of the charm with injected values
    /// </summary>
    private string formattedDescription;

    /// <summary>
    /// Constructor
    /// </summary>
    public CharmState() {
        level = 1;
        upgrades = 0;
        purchased = false;
        isNew = false;
    }

    /// <summary>
    /// Determines whether this charm is hidden and calculates the amount of upgrades
    /// </summary>
    public void initialize() {
        GDECharmData data = new GDECharmData(id);
        if (data.unlockCondition.Equals("LEVEL")) {
            GDELevelProgressionData progressData = PlayerUtils.levelProgress.Find(x => x.charmReward == id);
            if (progressData != null) {
                // The progression key holds the level after "Level"; int.Parse throws if the rest
                // is not a number.
                int requiredLevel = int.Parse(progressData.Key.Replace("Level", string.Empty));
                if (requiredLevel <= Singleton<ApplicationController>.Instance.getController<DataController>().playerData.levelData.level) {
                    hidden = false;
                }
            }
        }

        // Counts the data entries after upgrade 1, so entries 1 to 4 give upgrades = 3 and a top
        // level of 4.
        upgrades = 0;
        int currentUpgrade = 1;
        GDECharmUpgradesData upgradeData = CharmUtils.getCharmUpgradeData(id, currentUpgrade);
        while (upgradeData != null) {
            currentUpgrade++;
            upgradeData = CharmUtils.getCharmUpgradeData(id, currentUpgrade);
            if (upgradeData != null) {
                upgrades++;
            } else {
                break;
            }
        }

        // Clamp keeps saved levels within 1..upgrades+1 when upgrade data shrinks.
        if (level > upgrades) {
            level = upgrades + 1;
        }

        if (level < 1) {
            level = 1;
        }

        formattedDescription = CharmUtils.replacePropertiesWithValues(data.description, data.Key, level);
    }

    public void setId(string p_id) {
        id = p_id;
        GDECharmData data = new GDECharmData(id);
        hidden = data.hidden;
    }

    public void upgrade() {
        level++;
        GDECharmData data = new GDECharmData(id);
        formattedDescription = CharmUtils.replacePropertiesWithValues(data.description, data.Key, level);
    }

    /// <summary>
    /// For LEVEL charms this expects a progression entry naming the charm; without one progressData
    /// is null and this throws.
    /// </summary>
    public string getHiddenDescription() {
        string result = string.Empty;

        GDECharmData data = new GDECharmData(id);
        if (data.unlockCondition.Equals("LEVEL")) {
            GDELevelProgressionData progressData = PlayerUtils.levelProgress.Find(x => x.charmReward == id);
            result = string.Format("Purchasable at <color=white>level {0}</color>.", progressData.Key.Replace("Level", string.Empty));
        }
        else if (data.unlockCondition.Equals("CHALLENGE")) {
            result = string.Format("Obtained at random from a <color=#a6e232>Gift Box</color>.");
        }
        else if (data.unlockCondition.Equals("GAME_COMPLETE")) {
            result = string.Format("Obtained by defeating the <color=#a6e232>Phantom King</color>.");
        }
        else if (data.unlockCondition.Equals("HECTOR_QUEST")) {
            result = string.Format("Small chance to obtain when completing one of <color=#a6e232>Hectors Quests</color>.");
        }
        else if (data.unlockCondition.Equals("PAIGE_QUEST")) {
            result = string.Format("Small chance to obtain when completing one of <color=#a6e232>Paiges Quests</color>.");
        }
        else if (data.unlockCondition.Equals("BEAT_GAME_OLLI")) {
            result = string.Format("Obtained by defeating the <color=#a6e232>Phantom King</color> with <color=#a6e232>Olly\'s Flashlight</color>.");
        }

        return result;
    }

    /// <summary>
    /// Calculates the upgrade price for this charm at the current level
    /// </summary>
    /// <returns>Upgrade price</returns>
    public int getUpgradePrice() {
        // Price is for the next level: a COMMON charm at level 2 costs 400 * 3 = 1200. Any other
        // rarity costs 0.
        int price = 0;
        GDECharmData data = new GDECharmData(id);
        switch (data.rarity) {
            case "COMMON": {
                    price = 400 * (level + 1);
                    break;
                }
            case "RARE": {
                    price = 600 * (level + 1);
                    break;
                }
            case "EPIC": {
                    price = 1000 * (level + 1);
                    break;
                }
        }
        return price;
    }

    /// <summary>
    /// Get the charm description that has been formatted to include the correct values
    /// </summary>
    /// <returns>Charm description</returns>
    public string getFormattedDescription() {
        return this.formattedDescription;
    }
}
