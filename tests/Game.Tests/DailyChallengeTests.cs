/*
 * Opens the daily challenge popup from the main menu and checks the player data that its buttons
 * change, along with the reward and reroll prices of single challenge states. Tests set challenge
 * state directly, press buttons with click, and run game time so that animations and callbacks
 * finish before asserting. saved() rereads the stored data to show that claims persisted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class DailyChallengeTests : MenuTest
{
    private DailyChallengesPopup openPopup()
    {
        // The popup is opened through the flashlight screen's button, and one second of game time
        // runs before its view is looked up.
        view<MainMenuScreen>(ViewDefinition.MAIN_MENU).flashlightScreen.OnDailyChallengesButton();
        run(1f);
        return view<DailyChallengesPopup>(ViewDefinition.DAILY_CHALLENGE_POPUP);
    }

    [Fact]
    public void ClaimingTheFinishedChallengesPaysThemAndOpensTheLootBoxForACharm()
    {
        start(atTheMenu());
        List<DailyChallengeState> challenges = playerData.dailyChallengeData.currentChallenges;
        Assert.Equal(3, challenges.Count);
        // Starting at the menu loads three challenges stamped with today's date in ticks.
        Assert.Equal(DateTime.Today.Ticks, playerData.dailyChallengeData.lastLoadedDailyChallenge);
        foreach (DailyChallengeState challenge in challenges)
        {
            // Setting each challenge to its maximum and to complete makes it claimable without
            // playing.
            challenge.count = challenge.maxCount;
            challenge.complete = true;
        }
        // The expected totals are computed before claiming: the current wallet plus every
        // challenge's reward.
        int souls = playerData.souls + challenges.Sum(x => x.getSoulReward());
        int ectoplasm = playerData.ectoplasm + challenges.Sum(x => x.getEctoplasmReward());

        DailyChallengesPopup popup = openPopup();
        // A finished challenge shows its description in its second container.
        Assert.Equal(challenges[0].getDescription(), popup.m_dailyChallengeViews[0].m_challengeViewContainers[1].m_challengeDescription.text);
        foreach (DailyChallengeView challengeView in popup.m_dailyChallengeViews)
        {
            click(challengeView, "m_claimButton");
        }
        run(2f);

        // The first claim asks for notifications; accepted, the sale's end is announced six hours ahead.
        click(view<GenericPopupChoice>(ViewDefinition.GENERIC_POPUP_CHOICE).m_continueButton);
        // The check runs in the callback that receives the pending notifications, and the trigger
        // must fall within one second of six hours before the sale ends.
        EasyMobile.Notifications.GetPendingLocalNotifications(x => Assert.Equal(new DateTime(playerData.launchSaleData.timeLeft).AddHours(-6), x.Single(n => n.content.title == "Launch Sale Ending!").nextTriggerDate, TimeSpan.FromSeconds(1)));
        Assert.Equal(souls, playerData.souls);
        Assert.Equal(ectoplasm, playerData.ectoplasm);
        Assert.Equal("0 CHALLENGES REMAINING", popup.m_challengesRemainingLabel.text);

        click(popup.m_lootBox, "m_openButton");
        run(1.5f);
        // The challenges fade out with their layout, and the opened box under its reward.
        Assert.All(popup.m_dailyChallengeViews, x => Assert.Equal(0f, x.GetComponentInParent<UnityEngine.CanvasGroup>().alpha));
        click(popup.m_lootBoxRewardView, "m_openButton");
        run(2.5f);
        Assert.Equal(0f, popup.m_lootBoxRewardView.m_lootBoxAnimator.GetComponentInParent<UnityEngine.CanvasGroup>().alpha);
        click(popup.m_lootBoxRewardView, "m_collectButton");
        run(1.5f);

        Assert.True(popup.m_lootBoxRewardView.m_charmRewardPopup.m_charmView.charmState.purchased);
        Assert.True(popup.m_lootBox.m_rerollButton.gameObject.activeSelf);
        // saved() shows that the claims reached stored data as well as memory.
        PlayerData save = saved();
        Assert.True(save.dailyChallengeData.lootBox.claimed);
        Assert.All(save.dailyChallengeData.currentChallenges, x => Assert.True(x.claimed));
    }

    [Fact]
    public void ARerollIsFreeOnceThenCostsSoulsOrAnAd()
    {
        PlayerData save = atTheMenu();
        save.souls = 2500;
        start(save);
        DailyChallengesPopup popup = openPopup();
        DailyChallengeView first = popup.m_dailyChallengeViews[0];
        RerollChallengePopup reroll = popup.m_rerollPopup;

        click(first, "m_rerollButton");
        run(0.5f);
        // With no reroll done yet, the price label reads FREE.
        Assert.Equal("FREE", reroll.m_soulCostLabel.text);
        click(reroll, "m_rerollButton");
        run(2f);
        Assert.Equal(1, playerData.dailyChallengeData.currentChallenges[0].rerollTimes);
        // The view stays bound to the same state object, and after one reroll the label shows
        // 2,000.
        Assert.Same(playerData.dailyChallengeData.currentChallenges[0], first.challenge);
        Assert.Equal("2,000", reroll.m_soulCostLabel.text);

        click(reroll, "m_rerollButton");
        run(2f);
        // 2,500 - 2,000 leaves 500.
        Assert.Equal(500, playerData.souls);

        // Too few souls for 4,000: nothing happens; the ad stand-in completes at once.
        click(reroll, "m_rerollButton");
        run(2f);
        // The third press asks 4,000 with only 500 souls held, so rerollTimes stays at 2.
        Assert.Equal(2, playerData.dailyChallengeData.currentChallenges[0].rerollTimes);
        click(reroll, "m_rerollAdsButton");
        run(2f);
        // The ad reroll counts without spending any souls.
        Assert.Equal(3, playerData.dailyChallengeData.currentChallenges[0].rerollTimes);
        Assert.Equal(500, playerData.souls);

        // Two taps before the ad shows: one reroll.
        click(reroll, "m_rerollAdsButton");
        click(reroll, "m_rerollAdsButton");
        run(2f);
        // Two taps produce a single reroll, taking the count from 3 to 4.
        Assert.Equal(4, playerData.dailyChallengeData.currentChallenges[0].rerollTimes);
    }

    [Fact]
    public void APurchaseOrAnUpgradeFinishesTheBonusChallengesOfItsKind()
    {
        start(atTheMenu());
        List<DailyChallengeState> challenges = playerData.dailyChallengeData.currentChallenges;
        // The three challenges are swapped for one-step bonus challenges: a charm purchase, any
        // upgrade and a flashlight purchase.
        challenges[0] = new DailyChallengeState { purchaseCharmChallenge = true, maxCount = 1 };
        challenges[1] = new DailyChallengeState { upgradeAnyChallenge = true, maxCount = 1 };
        challenges[2] = new DailyChallengeState { purchaseFlashlightChallenge = true, maxCount = 1 };
        DailyChallengeController controller = app.getController<DailyChallengeController>();

        // Buying and upgrading a charm finish the first two challenges and leave the flashlight
        // purchase open.
        controller.OnPurchaseCharm();
        controller.OnUpgradeCharm();

        Assert.True(challenges[0].complete && challenges[1].complete);
        Assert.False(challenges[2].complete);
        DailyChallengesPopup popup = openPopup();
        // Container 1 is the finished look and container 0 the unfinished one, and the counter
        // reads count/max.
        Assert.True(popup.m_dailyChallengeViews[0].m_challengeViewContainers[1].gameObject.activeSelf);
        Assert.Equal("1/1", popup.m_dailyChallengeViews[1].m_challengeViewContainers[1].m_targetCounter.text);
        Assert.True(popup.m_dailyChallengeViews[2].m_challengeViewContainers[0].gameObject.activeSelf);
    }

    [Fact]
    public void RewardsGrowWithTheCountAndRerollPricesDoubleUpToACap()
    {
        DailyChallengeState ghosts = new DailyChallengeState { ghostId = "ghost", maxCount = 20 };
        // A 20-ghost challenge pays 300 souls and 90 ectoplasm, while a one-ghost challenge pays
        // 500 and 100.
        Assert.Equal((300, 90), (ghosts.getSoulReward(), ghosts.getEctoplasmReward()));
        ghosts.maxCount = 1;
        Assert.Equal((500, 100), (ghosts.getSoulReward(), ghosts.getEctoplasmReward()));
        DailyChallengeState candies = new DailyChallengeState { candyChallenge = true, maxCount = 6 };
        Assert.Equal((130, 37), (candies.getSoulReward(), candies.getEctoplasmReward()));
        Assert.Equal("Eat 6 candies.", candies.getDescription());

        // Reroll counts of 0, 1 and 3 cost 1,000, 2,000 and 8,000, doubling with each reroll, and
        // a count of 25 hits the 999,999 cap.
        int[] prices = new[] { 0, 1, 3, 25 }.Select(times => new DailyChallengeState { rerollTimes = times }.getRerollCost()).ToArray();
        Assert.Equal(new[] { 1000, 2000, 8000, 999999 }, prices);
    }
}
