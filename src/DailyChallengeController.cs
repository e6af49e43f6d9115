/*
 * Generates, rerolls and tracks the player's three daily challenges stored in
 * playerData.dailyChallengeData. On start, the set is rebuilt and saved when a day has passed or
 * the saved challenges are missing or invalid. reloadDailyChallenges builds two enemy-defeat
 * challenges, each optionally tied to an owned flashlight or charm, plus one bonus challenge drawn
 * from the kinds the player can still do. The On* handlers advance counters on matching incomplete
 * challenges, mark them complete at maxCount, and announce completions through the HUD or main
 * menu. getMaxRange scales challenge size with player level.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using GameDataEditor;

public class DailyChallengeController : CnCController
{
    public override void onApplicationStart()
    {
        PlayerData pd = m_dataController.playerData;

        // Today is local midnight, and the stored value is set from it below, so the difference is
        // a whole number of days. Any later calendar day gives at least 24 hours.
        DateTime today = DateTime.Today;
        DateTime lastDailyChallenge = new DateTime(pd.dailyChallengeData.lastLoadedDailyChallenge);

        // Any of three triggers forces a reload: a new day, fewer than three saved challenges, or
        // any challenge reporting itself invalid.
        if ((today - lastDailyChallenge).TotalHours >= 24 ||
            pd.dailyChallengeData.currentChallenges.Count < 3||
            pd.dailyChallengeData.currentChallenges.Any(x => x.invalid()))
        {
            reloadDailyChallenges();
            // Stored only after a reload, so the timestamp marks the day the current set was
            // built.
            pd.dailyChallengeData.lastLoadedDailyChallenge = today.Ticks;
            m_dataController.save(); 
        }
    }

    public void reloadDailyChallenges()
    {
        PlayerData pd = m_dataController.playerData;
        // A reload discards the old challenges and the loot box state, along with their progress.
        pd.dailyChallengeData.lootBox = new DailyChallengeLootBoxState();
        pd.dailyChallengeData.currentChallenges = new List<DailyChallengeState>();
        // Only enemies the player has seen and that can be killed are candidates. The random index
        // below needs at least one such enemy.
        List<BeastiaryState> killableEnemies = pd.beastiaryData.beastiaryStates.FindAll(x => x.seen && x.isKillable());
        List<FlashlightState> ownedFlashlights = pd.flashlightStates.FindAll(x => x.purchased == true);
        List<CharmState> ownedCharms = pd.charmData.charmStates.FindAll(x => x.purchased == true);

        DailyChallengeState challengeState = new DailyChallengeState();
        BeastiaryState state = killableEnemies[UnityEngine.Random.Range(0, killableEnemies.Count)];
        // Random.Range with ints excludes the upper bound, so Range(0, 100) > 50 means 51 to 99, a
        // 49% chance. A flashlight is only required when the player owns more than one.
        FlashlightState fs = ownedFlashlights.Count > 1 && UnityEngine.Random.Range(0, 100) > 50 ? ownedFlashlights[UnityEngine.Random.Range(0, ownedFlashlights.Count)] : null;
        // A charm needs more than two owned charms and a 19% roll (81 to 99). It becomes the
        // requirement only when no flashlight was picked.
        CharmState cs = ownedCharms.Count > 2 && UnityEngine.Random.Range(0, 100) > 80 ? ownedCharms[UnityEngine.Random.Range(0, ownedCharms.Count)] : null;
        challengeState.ghostId = state.id;
        // Bosses always need one defeat. Other enemies take an amount from their defeat table at
        // an index below getMaxRange(). For example, level 10 gives a bound of 2, so index 0 or 1.
        challengeState.maxCount = !state.isBoss() ? BeastiaryData.GetDailyChallengeDefeatAmounts(state.id)[UnityEngine.Random.Range(0, getMaxRange())] : 1;
        challengeState.flashlightRequirement = fs != null ? fs.id : string.Empty;
        challengeState.charmRequirement = fs == null && cs != null ? cs.id : string.Empty;
        // Removing the chosen enemy stops the second challenge from targeting the same ghost. A
        // picked flashlight or charm is removed from its pool in the same way.
        killableEnemies.Remove(state);

        if (fs != null)
        {
            ownedFlashlights.Remove(fs);
        }
        // The charm is removed only if it became the requirement, which happens only when no
        // flashlight was picked.
        if (cs != null && fs == null)
        {
            ownedCharms.Remove(cs);
        }
        pd.dailyChallengeData.currentChallenges.Add(challengeState);


        // The second defeat challenge is built the same way, from the pools left after the
        // removals above.
        challengeState = new DailyChallengeState();
        state = killableEnemies[UnityEngine.Random.Range(0, killableEnemies.Count)];
        fs = ownedFlashlights.Count > 1 && UnityEngine.Random.Range(0, 100) > 50 ? ownedFlashlights[UnityEngine.Random.Range(0, ownedFlashlights.Count)] : null;
        cs = ownedCharms.Count > 2 && UnityEngine.Random.Range(0, 100) > 80 ? ownedCharms[UnityEngine.Random.Range(0, ownedCharms.Count)] : null;
        challengeState.ghostId = state.id;
        challengeState.maxCount = !state.isBoss() ? BeastiaryData.GetDailyChallengeDefeatAmounts(state.id)[UnityEngine.Random.Range(0, getMaxRange())] : 1;
        challengeState.flashlightRequirement = fs != null ? fs.id : string.Empty;
        challengeState.charmRequirement = fs == null && cs != null ? cs.id : string.Empty;

        pd.dailyChallengeData.currentChallenges.Add(challengeState);

        challengeState = new DailyChallengeState();
        // These counts decide which bonus kinds are possible: an unpurchased unlocked flashlight,
        // an unpurchased visible charm, or an owned item whose level is below upgrades minus one.
        int availableFlashlights = pd.flashlightStates.Count(x => x.purchased == false && x.locked == false);
        int availableCharms = pd.charmData.charmStates.Count(x => x.purchased == false && x.hidden == false);
        int availableFlashlightUpgrades = pd.flashlightStates.Count(x => x.purchased == true && x.level < x.upgrades - 1);
        int availableCharmUpgrades = pd.charmData.charmStates.Count(x => x.purchased == true && x.level < x.upgrades - 1);

        // CANDY and CURSE are always possible, and other kinds are added only when the player can
        // act on them. Each entry has an equal chance. For example, with only flashlights to buy,
        // the list is CANDY, CURSE, FLASHLIGHT_PURCHASE and ANY_PURCHASE, so each has a 1 in 4
        // chance.
        List<string> treasureChallenges = new List<string> { "CANDY", "CURSE" };
        if (availableFlashlights > 0) { treasureChallenges.Add("FLASHLIGHT_PURCHASE"); }
        if (availableCharms > 0) { treasureChallenges.Add("CHARM_PURCHASE"); }
        if (availableFlashlightUpgrades > 0) { treasureChallenges.Add("FLASHLIGHT_UPGRADE"); }
        if (availableCharmUpgrades > 0) { treasureChallenges.Add("CHARM_UPGRADE"); }
        if (availableFlashlights + availableCharms > 0) { treasureChallenges.Add("ANY_PURCHASE"); }
        if (availableFlashlightUpgrades + availableCharmUpgrades > 0) { treasureChallenges.Add("ANY_UPGRADE"); }

        string bonusChallenge = treasureChallenges[UnityEngine.Random.Range(0, treasureChallenges.Count)];
        if (bonusChallenge.Equals("CANDY"))
        {
            challengeState.candyChallenge = true;
            // Treasure targets scale with level. At level 5 or below the target is only 3; up to
            // level 15 it is 3 or 6; above that it is 3, 6 or 9.
            challengeState.maxCount = new int[] { 3, 6, 9 }[UnityEngine.Random.Range(0, getMaxRange())];
        }
        else if (bonusChallenge.Equals("CURSE"))
        {
            challengeState.curseChallenge = true;
            challengeState.maxCount = new int[] { 3, 6, 9 }[UnityEngine.Random.Range(0, getMaxRange())];
        }
        else if (bonusChallenge.Equals("FLASHLIGHT_PURCHASE"))
        {
            challengeState.purchaseFlashlightChallenge = true;
            // Purchase and upgrade bonuses are done with a single action.
            challengeState.maxCount = 1;
        }
        else if (bonusChallenge.Equals("CHARM_PURCHASE"))
        {
            challengeState.purchaseCharmChallenge = true;
            challengeState.maxCount = 1;
        }
        else if (bonusChallenge.Equals("FLASHLIGHT_UPGRADE"))
        {
            challengeState.upgradeFlashlightChallenge = true;
            challengeState.maxCount = 1;
        }
        else if (bonusChallenge.Equals("CHARM_UPGRADE"))
        {
            challengeState.upgradeCharmChallenge = true;
            challengeState.maxCount = 1;
        }
        else if (bonusChallenge.Equals("ANY_PURCHASE"))
        {
            challengeState.purchaseAnyChallenge = true;
            challengeState.maxCount = 1;
        }
        else if (bonusChallenge.Equals("ANY_UPGRADE"))
        {
            challengeState.upgradeAnyChallenge = true;
            challengeState.maxCount = 1;
        }
        pd.dailyChallengeData.currentChallenges.Add(challengeState);
    }

    public void rerollSelectedChallenge(DailyChallengeState p_rerollState)
    {
        PlayerData pd = m_dataController.playerData;
        int rerollTimes = p_rerollState.rerollTimes;
        // The state must be one of the current challenges, because its index is where the
        // replacement goes.
        int selectedStateIndex = pd.dailyChallengeData.currentChallenges.IndexOf(p_rerollState);
        List<BeastiaryState> killableEnemies = pd.beastiaryData.beastiaryStates.FindAll(x => x.seen && x.isKillable());
        List<FlashlightState> ownedFlashlights = pd.flashlightStates.FindAll(x => x.purchased == true);
        List<CharmState> ownedCharms = pd.charmData.charmStates.FindAll(x => x.purchased == true);
        // Enemies already targeted by any current challenge, including the one being replaced, are
        // excluded. If that empties the pool, all seen killable enemies are allowed again.
        killableEnemies.RemoveAll(x => pd.dailyChallengeData.currentChallenges.Any(y => y.ghostId == x.id));
        if (killableEnemies.Count <= 0)
        {
            killableEnemies = pd.beastiaryData.beastiaryStates.FindAll(x => x.seen && x.isKillable());
        }

        DailyChallengeState newState = new DailyChallengeState();
        BeastiaryState state = killableEnemies[UnityEngine.Random.Range(0, killableEnemies.Count)];
        FlashlightState fs = ownedFlashlights.Count > 1 && UnityEngine.Random.Range(0, 100) > 50 ? ownedFlashlights[UnityEngine.Random.Range(0, ownedFlashlights.Count)] : null;
        CharmState cs = ownedCharms.Count > 2 && UnityEngine.Random.Range(0, 100) > 80 ? ownedCharms[UnityEngine.Random.Range(0, ownedCharms.Count)] : null;
        newState.ghostId = state.id;
        newState.maxCount = !state.isBoss() ? BeastiaryData.GetDailyChallengeDefeatAmounts(state.id)[UnityEngine.Random.Range(0, getMaxRange())] : 1;
        newState.flashlightRequirement = fs != null ? fs.id : string.Empty;
        newState.charmRequirement = fs == null && cs != null ? cs.id : string.Empty;
        // Only the reroll count, plus one, carries over from the replaced challenge. Every other
        // field comes from the new state.
        newState.rerollTimes = rerollTimes + 1;

        pd.dailyChallengeData.currentChallenges[selectedStateIndex] = newState;
    }

    /// <summary>
    /// Receives the defeated enemy's id and advances every incomplete challenge for that ghost. The
    /// beastiary defeat count is then raised whether or not any challenge matched.
    /// </summary>
    public void OnDefeatGhost(string p_enemyName)
    {
        DailyChallengeState completeState = null;
        PlayerData pd = m_dataController.playerData;
        for (int i = 0; i < pd.dailyChallengeData.currentChallenges.Count; i++)
        {
            DailyChallengeState daily = pd.dailyChallengeData.currentChallenges[i];
            if (daily.complete) { continue; }
            string ghostId = daily.ghostId;
            if (!string.IsNullOrEmpty(ghostId) && ghostId.Equals(p_enemyName))
            {
                // With a flashlight requirement, the kill counts only while that flashlight is
                // equipped. With a charm requirement, it counts only when the equipped flashlight
                // holds that charm. With neither, every kill counts.
                if (!string.IsNullOrEmpty(daily.flashlightRequirement))
                {
                    if (daily.flashlightRequirement.Equals(m_gameController.gameState.equipedFlashlight))
                    {
                        daily.count++;
                    }
                }
                else if (!string.IsNullOrEmpty(daily.charmRequirement))
                {
                    FlashlightState eqFlashlight = m_dataController.playerData.getFlashlightState(m_gameController.gameState.equipedFlashlight);
                    if (eqFlashlight.charms.Contains(daily.charmRequirement))
                    {
                        daily.count++;
                    }
                }
                else
                {
                    daily.count++;
                }
            }
            // The completion test runs for every incomplete challenge, not only the matching one.
            // A challenge already at its maxCount therefore completes on any event.
            if (daily.count >= daily.maxCount)
            {
                daily.complete = true;
                // If several challenges complete in one call, only the last one found is kept for
                // the notification.
                completeState = daily;
            }
        }
        BeastiaryState bs = pd.beastiaryData.getBeastiaryState(p_enemyName);
        bs.defeatedCount++;

        //Load notification
        if (completeState != null && !completeState.notified)
        {
            // notified is set inside showNotificationForChallenge, so each challenge is announced
            // at most once.
            showNotificationForChallenge(completeState);
        }
    }

    /// <summary>
    /// Uses the same counting loop for candy and curse challenges. Every eaten treasure also raises
    /// its own eatenCount, which AchievementsController.OnTreasureEaten reads.
    /// </summary>
    public void OnTreasureEaten(GDETreasureData p_treasureData)
    {
        DailyChallengeState completeState = null;
        PlayerData pd = m_dataController.playerData;
        for (int i = 0; i < pd.dailyChallengeData.currentChallenges.Count; i++)
        {
            DailyChallengeState daily = pd.dailyChallengeData.currentChallenges[i];
            if (daily.complete) { continue; }

            if (daily.candyChallenge && p_treasureData.treasureType == "CANDY")
            {
                daily.count++;
            }
            else if (daily.curseChallenge && p_treasureData.treasureType == "CURSE")
            {
                daily.count++;
            }

            if (daily.count >= daily.maxCount)
            {
                daily.complete = true;
                completeState = daily;
            }
        }

        TreasureState ts = pd.treasureData.getTreasureState(p_treasureData.Key);
        ts.eatenCount++;

        //Load notification
        if (completeState != null && !completeState.notified)
        {
            showNotificationForChallenge(completeState);
        }
    }

    /// <summary>
    /// The purchase and upgrade handlers share one pattern: a challenge with the specific flag or
    /// the ANY flag gains one. Because those challenges have a maxCount of 1, a single action
    /// completes them.
    /// </summary>
    public void OnPurchaseFlashlight()
    {
        DailyChallengeState completeState = null;
        PlayerData pd = m_dataController.playerData;
        for (int i = 0; i < pd.dailyChallengeData.currentChallenges.Count; i++)
        {
            DailyChallengeState daily = pd.dailyChallengeData.currentChallenges[i];
            if (daily.complete) { continue; }
            if (daily.purchaseFlashlightChallenge || daily.purchaseAnyChallenge)
            {
                daily.count++;
            }

            if (daily.count >= daily.maxCount)
            {
                daily.complete = true;
                completeState = daily;
            }
        }
        //Load notification
        if (completeState != null && !completeState.notified)
        {
            showNotificationForChallenge(completeState);
        }
    }

    public void OnPurchaseCharm()
    {
        DailyChallengeState completeState = null;
        PlayerData pd = m_dataController.playerData;
        for (int i = 0; i < pd.dailyChallengeData.currentChallenges.Count; i++)
        {
            DailyChallengeState daily = pd.dailyChallengeData.currentChallenges[i];
            if (daily.complete) { continue; }
            if (daily.purchaseCharmChallenge || daily.purchaseAnyChallenge)
            {
                daily.count++;
            }

            if (daily.count >= daily.maxCount)
            {
                daily.complete = true;
                completeState = daily;
            }
        }

        //Load notification
        if (completeState != null && !completeState.notified)
        {
            showNotificationForChallenge(completeState);
        }
    }

    public void OnUpgradeFlashlight()
    {
        DailyChallengeState completeState = null;
        PlayerData pd = m_dataController.playerData;
        for (int i = 0; i < pd.dailyChallengeData.currentChallenges.Count; i++)
        {
            DailyChallengeState daily = pd.dailyChallengeData.currentChallenges[i];
            if (daily.complete) { continue; }

            if (daily.upgradeFlashlightChallenge || daily.upgradeAnyChallenge)
            {
                daily.count++;
            }

            if (daily.count >= daily.maxCount)
            {
                daily.complete = true;
                completeState = daily;
            }
        }

        //Load notification
        if (completeState != null && !completeState.notified)
        {
            showNotificationForChallenge(completeState);
        }
    }

    public void OnUpgradeCharm()
    {
        DailyChallengeState completeState = null;
        PlayerData pd = m_dataController.playerData;
        for (int i = 0; i < pd.dailyChallengeData.currentChallenges.Count; i++)
        {
            DailyChallengeState daily = pd.dailyChallengeData.currentChallenges[i];
            if (daily.complete) { continue; }
            if (daily.upgradeCharmChallenge || daily.upgradeAnyChallenge)
            {
                daily.count++;
            }

            if (daily.count >= daily.maxCount)
            {
                daily.complete = true;
                completeState = daily;
            }
        }

        //Load notification
        if (completeState != null && !completeState.notified)
        {
            showNotificationForChallenge(completeState);
        }
    }

    /// <summary>
    /// Marks the challenge notified first, then passes it to the game HUD and the main menu. Each
    /// view is notified only if the view controller returns it, so both may show the notification.
    /// </summary>
    private void showNotificationForChallenge(DailyChallengeState p_challenge)
    {
        p_challenge.notified = true;

        GameHud gameHud = m_viewController.getView<GameHud>(ViewDefinition.GAME_HUD);
        if (gameHud)
        {
            gameHud.m_dailyChallengeNotification.onChallengeComplete(p_challenge);
        }

        MainMenuScreen mainMenu = m_viewController.getView<MainMenuScreen>(ViewDefinition.MAIN_MENU);
        if (mainMenu)
        {
            mainMenu.showChallengeCompleteNotification(p_challenge);
        }
    }

    /// <summary>
    /// Returns an exclusive upper bound for Random.Range indexes into three-entry amount tables.
    /// Level 5 or below gives 1 (index 0 only), levels 6 to 15 give 2, and above 15 gives 3.
    /// </summary>
    private int getMaxRange()
    {
        int tier = 0;
        PlayerData pd = m_dataController.playerData;
        if (pd.levelData.level <= 5)
        {
            tier = 1;
        }
        else if (pd.levelData.level <= 15)
        {
            tier = 2;
        }
        else
        {
            tier = 3;
        }

        return tier;
    }
}
