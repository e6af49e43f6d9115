/*
 * Drives the login bonus through the menu. A returning player's start shows the popup, and
 * collecting pays the offered reward, moves rewardBonusIndex on and saves today as the claim time.
 * A restart on the same day then offers nothing. The second test starts on the third reward a day
 * after the last claim, where collecting opens a charm loot box. It then calls the controller's
 * check directly, before and after moving the claim time back a day.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameDataEditor;
using UnityEngine;
using Xunit;

public class LoginBonusTests : MenuTest
{
    [Fact]
    public void TheDaysRewardIsOfferedOnceAndCollectingItPaysItAndMovesOn()
    {
        start(returningPlayer());
        LoginBonusPopup popup = view<LoginBonusPopup>(ViewDefinition.LOGIN_BONUS_POPUP);
        List<LoginBonusRewardState> rewards = playerData.loginBonusData.loginRewards;
        // Each saved id is read from the game data for its tier, and the three rewards must run
        // LOW, MEDIUM, HIGH.
        Assert.Equal(new[] { "LOW", "MEDIUM", "HIGH" }, rewards.Select(x => new GDELoginBonusRewardData(x.id).tier));
        // The expected balance is the current souls plus the soulReward of reward 0, the one
        // offered at index 0.
        int souls = playerData.souls + new GDELoginBonusRewardData(rewards[0].id).soulReward;

        // The popup gets a second of frames before its collect button is pressed.
        run(1f);
        popup.m_collectButton.onClick.Invoke();
        run(1f);

        Assert.Equal(souls, playerData.souls);
        Assert.Null(view<LoginBonusPopup>(ViewDefinition.LOGIN_BONUS_POPUP));
        Assert.Equal((1, DateTime.Today.Ticks), (saved().loginBonusData.rewardBonusIndex, saved().loginBonusData.lastRewardClaimTime));

        // The program started again the same day: nothing is offered.
        EngineLoop.Reset();
        start(null);
        Assert.Equal(souls, playerData.souls);
        Assert.Null(view<LoginBonusPopup>(ViewDefinition.LOGIN_BONUS_POPUP));
    }

    [Fact]
    public void ADayAfterTheLastClaimTheNextRewardIsOfferedAndTheThirdIsACharm()
    {
        PlayerData save = returningPlayer();
        save.loginBonusData.loginRewards = new List<LoginBonusRewardState>
        {
            new LoginBonusRewardState { id = "soulReward1", claimed = true },
            new LoginBonusRewardState { id = "ectoplasmReward1", claimed = true },
            new LoginBonusRewardState { id = "charmReward1" }
        };
        // Index 2 points at the third reward, the only unclaimed one.
        save.loginBonusData.rewardBonusIndex = 2;
        save.loginBonusData.lastRewardClaimTime = DateTime.Today.AddDays(-1).Ticks;
        start(save);
        LoginBonusPopup popup = view<LoginBonusPopup>(ViewDefinition.LOGIN_BONUS_POPUP);

        run(1f);
        popup.m_collectButton.onClick.Invoke();
        click(popup.m_lootBoxRewardView, "m_openButton");
        run(2.5f);
        // After 2.5 seconds the canvas group above the loot box animator has faded to alpha 0.
        Assert.Equal(0f, popup.m_lootBoxRewardView.m_lootBoxAnimator.GetComponentInParent<CanvasGroup>().alpha);
        click(popup.m_lootBoxRewardView, "m_collectButton");
        run(1f);

        Assert.True(popup.m_lootBoxRewardView.m_charmRewardPopup.m_charmView.charmState.purchased);
        Assert.Null(view<LoginBonusPopup>(ViewDefinition.LOGIN_BONUS_POPUP));
        // After the third reward the index wraps back to 0.
        Assert.Equal(0, playerData.loginBonusData.rewardBonusIndex);

        LoginBonusController controller = app.getController<LoginBonusController>();
        controller.checkForLoginRewards();
        // Today's claim time makes the check offer nothing, and moving it back a day makes the
        // check offer a reward again.
        Assert.False(controller.showLoginRewards);
        playerData.loginBonusData.lastRewardClaimTime = DateTime.Today.AddDays(-1).Ticks;
        controller.checkForLoginRewards();
        Assert.True(controller.showLoginRewards);
    }
}
