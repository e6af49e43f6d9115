/*
 * Checks saved player progress against fixed thresholds and reports each matching achievement to
 * the platform game service at full progress (100). EvaluateAchievements runs every check in one
 * pass. The individual On* methods can also be called on their own after a matching game event.
 * Every check returns at once off mobile platforms and reads the shared
 * m_dataController.playerData from CnCController. No record of earlier reports is kept, so an
 * earned achievement is reported again each time its check runs, and the independent tiers let one
 * call report several achievements.
 */
using UnityEngine;
using GameDataEditor;
using EasyMobile;
using System.Linq;
using System.Collections.Generic;

public class AchievementsController : CnCController
{
    /// <summary>
    /// The order of these calls does not matter, because each check reads saved data and reports on
    /// its own. Calling this method repeatedly reports again every achievement already earned.
    /// </summary>
    public void EvaluateAchievements()
    {
        OnFinishedOllyTale();
        OnFinishedHectorQuest();
        OnFinishedBunberQuest();
        OnFinishedPaigeQuest();
        OnDailyChallengeCompleted();
        OnEnemyDefeated();
        OnSoulPickedUp();
        OnLevelUp();
        OnPurchaseCharm();
        // Passing null skips the single-charm branch, so only the test over all active charms
        // runs. The flashlight call below works the same way.
        OnUpgradedCharm(null);
        OnPurchaseFlashlight();
        OnUpgradedFlashlight(null);
        OnTreasureEaten();
    }


    /// <summary>
    /// Reports once the given Olly lore dialogue appears in the list of past interactions.
    /// </summary>
    public void OnFinishedOllyTale()
    {
        // Off mobile platforms nothing is reported. The same guard opens every check in this
        // class.
        if (!Application.isMobilePlatform)
        {
            return;
        }
        OlliNPCState ollyState = m_dataController.playerData.npcData.ollyState;

        if (ollyState.oldInteractions.Contains(GDEItemKeys.Dialogue_npc_olli_lore_1_d))
        {
            GameServices.ReportAchievementProgress("The Tale of Olly", 100);
        }
    }

    public void OnFinishedBunberQuest()
    {
        if (!Application.isMobilePlatform)
        {
            return;
        }
        BunberNPCState bunberState = m_dataController.playerData.npcData.bunberState;

        // All five listed Bunber dialogues must be in the past interactions. If any one of them is
        // missing, nothing is reported.
        if (bunberState.oldInteractions.Contains(GDEItemKeys.Dialogue_npc_bunber_ghost_king_b) &&
            bunberState.oldInteractions.Contains(GDEItemKeys.Dialogue_npc_bunber_fire_spirit_b) &&
            bunberState.oldInteractions.Contains(GDEItemKeys.Dialogue_npc_bunber_necro_witch_b) &&
            bunberState.oldInteractions.Contains(GDEItemKeys.Dialogue_npc_bunber_phantom_worm_b) &&
            bunberState.oldInteractions.Contains(GDEItemKeys.Dialogue_npc_bunber_jack_b))
        {
            GameServices.ReportAchievementProgress("History of the Mansion", 100);
        }
    }

    public void OnFinishedHectorQuest()
    {
        if (!Application.isMobilePlatform)
        {
            return;
        }
        // Reported once a quest has been completed, as counted when Hector pays it out.
        if (m_dataController.playerData.npcData.hectorState.questsCompleted > 0)
        {
            GameServices.ReportAchievementProgress("Hunter's Society Recruit", 100);
        }
    }
    public void OnFinishedPaigeQuest()
    {
        if (!Application.isMobilePlatform)
        {
            return;
        }
        // Any completed Paige quest, meaning a count above zero, is enough.
        if (m_dataController.playerData.npcData.paigeState.questsCompleted > 0)
        {
            GameServices.ReportAchievementProgress("Collector of Oddities", 100);
        }
    }

    public void OnDailyChallengeCompleted()
    {
        if (!Application.isMobilePlatform)
        {
            return;
        }
        PlayerData pd = m_dataController.playerData;
        // The thresholds are separate if statements, not else-if. For example, 25 completed
        // challenges reports Challenge Crusher and Challenge Seeker but not Challenge Master.
        if (pd.totalDailyChallengesCompleted >= 30)
        {
            GameServices.ReportAchievementProgress("Challenge Master", 100);
        }
        if (pd.totalDailyChallengesCompleted >= 20)
        {
            GameServices.ReportAchievementProgress("Challenge Crusher", 100);
        }
        if (pd.totalDailyChallengesCompleted >= 10)
        {
            GameServices.ReportAchievementProgress("Challenge Seeker", 100);
        }
    }

    public void OnEnemyDefeated()
    {
        if (!Application.isMobilePlatform)
        {
            return;
        }
        PlayerData pd = m_dataController.playerData;
        // Example: 12000 defeats passes 10000, 3000 and 1000, so Ghost Buster, Ghost Exterminator
        // and Ghost Slayer are all reported in one call. 999 defeats reports none.
        if (pd.totalEnemiesDefeated >= 25000)
        {
            GameServices.ReportAchievementProgress("Ghost Assassin", 100);
        }
        if (pd.totalEnemiesDefeated >= 10000)
        {
            GameServices.ReportAchievementProgress("Ghost Buster", 100);
        }
        if (pd.totalEnemiesDefeated >= 3000)
        {
            GameServices.ReportAchievementProgress("Ghost Exterminator", 100);
        }
        if (pd.totalEnemiesDefeated >= 1000)
        {
            GameServices.ReportAchievementProgress("Ghost Slayer", 100);
        }
    }

    public void OnSoulPickedUp()
    {
        if (!Application.isMobilePlatform)
        {
            return;
        }
        PlayerData pd = m_dataController.playerData;
        // The same independent tiers apply here: 20000 souls reports Soul Queen and Soul Reaper.
        if (pd.totalSoulsCollected >= 50000)
        {
            GameServices.ReportAchievementProgress("Sovereign of Souls", 100);
        }
        if (pd.totalSoulsCollected >= 20000)
        {
            GameServices.ReportAchievementProgress("Soul Queen", 100);
        }
        if (pd.totalSoulsCollected >= 5000)
        {
            GameServices.ReportAchievementProgress("Soul Reaper", 100);
        }
    }

    public void OnLevelUp()
    {
        if (!Application.isMobilePlatform)
        {
            return;
        }
        PlayerData pd = m_dataController.playerData;
        // Level 35 reports Super Strength, Inner Strength and Survivor. Below level 10 nothing is
        // reported.
        if (pd.levelData.level >= 40)
        {
            GameServices.ReportAchievementProgress("Ultimate Power", 100);
        }
        if (pd.levelData.level >= 30)
        {
            GameServices.ReportAchievementProgress("Super Strength", 100);
        }
        if (pd.levelData.level >= 20)
        {
            GameServices.ReportAchievementProgress("Inner Strength", 100);
        }
        if (pd.levelData.level >= 10)
        {
            GameServices.ReportAchievementProgress("Survivor", 100);
        }
    }

    public void OnPurchaseCharm()
    {
        if (!Application.isMobilePlatform)
        {
            return;
        }
        // Starts true and is ANDed with each active charm's purchased flag, so one unpurchased
        // active charm turns it false for the rest of the loop. If there are no active charms at
        // all, it stays true and the achievement is reported.
        bool purchaseAll = true;
        PlayerData pd = m_dataController.playerData;
        for (int i = 0; i < pd.charmData.charmStates.Count; i++)
        {
            // A game-data record is built from the state's id only to read whether that charm is
            // active. Inactive charms don't count toward the collection.
            GDECharmData charmData = new GDECharmData(pd.charmData.charmStates[i].id);
            if (!charmData.active) { continue; }
            purchaseAll = purchaseAll && pd.charmData.charmStates[i].purchased;

        }

        if (purchaseAll)
        {
            GameServices.ReportAchievementProgress("Charm Collector", 100);
        }
    }

    public void OnUpgradedCharm(GDECharmData p_charmData)
    {
        if (!Application.isMobilePlatform)
        {
            return;
        }
        PlayerData pd = m_dataController.playerData;

        bool boughtOneUpgrade = false;
        // A specific charm, when given, is looked up by its key for the single-charm achievement.
        // Null skips this step entirely.
        if (p_charmData != null)
        {
            CharmState charmState = pd.charmData.getCharmState(p_charmData.Key);
            boughtOneUpgrade = charmState.level > charmState.upgrades;
            if (boughtOneUpgrade)
            {
                GameServices.ReportAchievementProgress("Charm Lover", 100);
            }
        }
        // The flag is reset to true for the test over all charms, independent of the single-charm
        // result above. Inactive charms are skipped, as in OnPurchaseCharm.
        boughtOneUpgrade = true;
        for (int i = 0; i < pd.charmData.charmStates.Count; i++)
        {
            GDECharmData charmData = new GDECharmData(pd.charmData.charmStates[i].id);
            if (!charmData.active) { continue; }
            boughtOneUpgrade = boughtOneUpgrade && pd.charmData.charmStates[i].level > pd.charmData.charmStates[i].upgrades;

        }

        if (boughtOneUpgrade)
        {
            GameServices.ReportAchievementProgress("Trinket Tycoon", 100);
        }
    }

    public void OnPurchaseFlashlight()
    {
        if (!Application.isMobilePlatform)
        {
            return;
        }
        // Same all-active-items rule as the charm collection, applied to flashlight states.
        // Flashlights marked inactive in game data are skipped.
        bool purchaseAll = true;
        PlayerData pd = m_dataController.playerData;
        for (int i = 0; i < pd.flashlightStates.Count; i++)
        {
            GDEFlashlightData flashlightData = new GDEFlashlightData(pd.flashlightStates[i].id);
            if (!flashlightData.active) { continue; }
            purchaseAll = purchaseAll && pd.flashlightStates[i].purchased;

        }

        if (purchaseAll)
        {
            GameServices.ReportAchievementProgress("Flashlight Collector", 100);
        }
    }

    public void OnUpgradedFlashlight(GDEFlashlightData p_flashlightData)
    {
        if (!Application.isMobilePlatform)
        {
            return;
        }
        PlayerData pd = m_dataController.playerData;

        bool boughtOneUpgrade = false;
        // Follows the same two steps as OnUpgradedCharm: an optional single-flashlight check, then
        // a test over every active flashlight.
        if (p_flashlightData != null)
        {
            FlashlightState charmState = pd.getFlashlightState(p_flashlightData.Key);
            boughtOneUpgrade = charmState.level > charmState.upgrades;
            if (boughtOneUpgrade)
            {
                GameServices.ReportAchievementProgress("Flashlight Tinkerer", 100);
            }
        }

        boughtOneUpgrade = true;
        for (int i = 0; i < pd.flashlightStates.Count; i++)
        {
            GDEFlashlightData flashlightData = new GDEFlashlightData(pd.flashlightStates[i].id);
            if (!flashlightData.active) { continue; }
            boughtOneUpgrade = boughtOneUpgrade && pd.flashlightStates[i].level > pd.flashlightStates[i].upgrades;

        }

        if (boughtOneUpgrade)
        {
            GameServices.ReportAchievementProgress("Lord of Light", 100);
        }
    }

    public void OnTreasureEaten()
    {
        if (!Application.isMobilePlatform)
        {
            return;
        }
        bool eatAllCandy = true;
        bool eatAllCurse = true;

        PlayerData pd = m_dataController.playerData;
        // The treasure list comes from game data, not from player state, so treasures the player
        // has never met still count. Inactive treasures are dropped first.
        List<GDETreasureData> treasures = GDEDataManager.GetAllItems<GDETreasureData>();
        treasures.RemoveAll(x => x.active == false);

        for (int i = 0; i < treasures.Count; i++)
        {
            if (!treasures[i].active) { continue; }

            TreasureState treasureState = pd.treasureData.getTreasureState(treasures[i].Key);
            // Candy and curse are tracked separately, and a treasure of any other type affects
            // neither flag. If a type has no active treasures, its flag stays true.
            if (treasures[i].treasureType.Equals("CANDY"))
            {
                // Eating a treasure at least once is enough. eatenCount is raised in
                // DailyChallengeController.OnTreasureEaten.
                eatAllCandy = eatAllCandy && treasureState.eatenCount > 0;
            }
            else if (treasures[i].treasureType.Equals("CURSE"))
            {
                eatAllCurse = eatAllCurse && treasureState.eatenCount > 0;
            }

        }

        if (eatAllCandy)
        {
            GameServices.ReportAchievementProgress("Candy Connoisseur", 100);
        }
        if (eatAllCurse)
        {
            GameServices.ReportAchievementProgress("Curse Captor", 100);
        }

        // When the game state is null, only the eaten-collection achievements above are checked.
        GameState gameState = m_gameController.gameState;
        if (gameState != null)
        {

            // Counts the equipped treasure ids by their type in game data. Five or more of one
            // type in the current loadout reports the matching achievement.
            int equippedCandy = gameState.equipedTreasures.Count(x => new GDETreasureData(x).treasureType.Equals("CANDY"));
            int equippedCurse = gameState.equipedTreasures.Count(x => new GDETreasureData(x).treasureType.Equals("CURSE"));
            if (equippedCandy >= 5)
            {
                GameServices.ReportAchievementProgress("Sugar-Rushed", 100);
            }
            if (equippedCurse >= 5)
            {
                GameServices.ReportAchievementProgress("Eternal Blasphemy", 100);
            }
        }
    }
}
