/*
 * Works the flashlight screen: paging to a flashlight and buying it, the info view for each
 * flashlight, and upgrades paid in ectoplasm with any shortfall converted from souls. It also
 * covers the upgrade price rules and purchases too dear for the player's souls, which open the
 * store. Most checks read playerData and the screen's labels after clicks. restart then confirms
 * that bought flashlights, levels and souls were saved.
 */
using GameDataEditor;
using UnityEngine;
using Xunit;

public class FlashlightScreenTests : MenuTest
{
    [Fact]
    public void AFlashlightPagedToAndBoughtGoesOnTheRunAfterARestart()
    {
        PlayerData save = returningPlayer();
        save.levelData.level = 3;
        save.souls = 2000;
        FlashlightScreen screen = start(save);

        // Molli's, Olly's, then the lantern that level 3 unlocks.
        click(screen.transform.Find("m_nextButton"));
        click(screen.transform.Find("m_nextButton"));
        Assert.Equal(GDEItemKeys.Flashlight_FireflyLantern, playerData.currentFlashlight);
        Assert.Equal("1500", screen.m_flashlightCost.text);
        click(screen.m_flashlightPurchaseButton);

        // Buying at 1,500 leaves 500 of the 2,000 souls, and the hud and play button follow.
        Assert.Equal(500, playerData.souls);
        Assert.Equal("500", screen.mainMenuHud.m_soulCounterView.m_soulAmountLabel.text);
        Assert.True(screen.m_playButton.gameObject.activeSelf);

        screen = restart();
        Assert.Equal(GDEItemKeys.Flashlight_FireflyLantern, screen.currentFlashlight.getFlashlightKey());
        Assert.True(playerData.getFlashlightState(GDEItemKeys.Flashlight_FireflyLantern).purchased);
        click(screen.m_playButton);
        run(0.5f);
        Assert.Equal(GDEItemKeys.Flashlight_FireflyLantern, playerData.lastFlashlight);
        Assert.NotEqual(StateDefinition.FLASHLIGHT_SELECT, state);
    }

    [Fact]
    public void TheInfoToggleShowsEachFlashlightOnTheTv()
    {
        FlashlightScreen screen = start(returningPlayer());
        Transform next = screen.transform.Find("m_nextButton");

        // Visits every page until the next button hides, checking the info text and the model the
        // tv holds.
        for (int page = 0; ; page++)
        {
            GDEFlashlightData data = screen.currentFlashlight.flashlightData;
            screen.m_infoToggle.isOn = true;
            run(0.5f);

            Assert.Equal(data.flashlightType + " TYPE", screen.m_flashlightInfoFlavorText.text);
            Assert.Equal(FlashlightUtils.getFlashlightUpgrade(data.Key, 1).description, screen.m_flashlightInfoWindow.m_infoLabel.text);
            FlashlightEntity held = screen.m_flashlightTv.GetComponentInChildren<FlashlightEntity>();
            // Lantern and blade types each have their own entity class, and any other type shows a
            // regular flashlight; the key labels a failure.
            Assert.True(data.flashlightType == "LANTERN" ? held is FireflyLantern : data.flashlightType == "BLADE" ? held is BusterBlade9001 : held is RegularFlashlight, data.Key);

            screen.m_infoToggle.isOn = false;
            if (!next.gameObject.activeSelf) break;
            click(next);
        }
        // There is one page per flashlight in the game data.
        Assert.Equal(GDEDataManager.GetAllItems<GDEFlashlightData>().Count, screen.transform.Find("m_tabView/m_pagesContainer").childCount);
    }

    [Fact]
    public void AnUpgradeShortOfEctoplasmIsPaidInSoulsAtFivePerEctoplasm()
    {
        PlayerData save = returningPlayer();
        save.souls = 5000;
        FlashlightScreen screen = start(save);

        click(screen.m_flashlightUpgradeActivateButton);
        // With 40 ectoplasm against a 500 price, 460 is short; at five souls each that is 2,300
        // souls.
        Assert.Equal("500", screen.m_upgradePrice.text);
        click(screen.m_flashlightUpgradeConfirmButton);
        CurrencyConversionPopup popup = view<CurrencyConversionPopup>(ViewDefinition.CURRENCY_CONVERSION_POPUP);
        Assert.Equal("460", popup.m_ectoplasmCount.text);
        Assert.Equal("2,300", popup.m_soulCount.text);
        click(popup.m_confirmButton);
        // 5,000 - 2,300 = 2,700 souls and 40 + 460 = 500 ectoplasm; the next confirm spends all
        // 500 on level 2.
        Assert.Equal(2700, playerData.souls);
        Assert.Equal(500, playerData.ectoplasm);

        click(screen.m_flashlightUpgradeConfirmButton);
        Assert.Equal(2, playerData.getFlashlightState(GDEItemKeys.Flashlight_MollisFlashlight).level);
        Assert.Equal(0, playerData.ectoplasm);
        Assert.Equal("0", screen.mainMenuHud.m_ectoplasmCounterView.m_ectoplasmValueLabel.text);

        // Level 3 costs 1,000 ectoplasm, 5,000 souls: more than are left, so the store opens, and the popup closes.
        click(screen.m_flashlightUpgradeActivateButton);
        click(screen.m_flashlightUpgradeConfirmButton);
        click(view<CurrencyConversionPopup>(ViewDefinition.CURRENCY_CONVERSION_POPUP).m_confirmButton);
        // The conversion sends the player to the store without spending anything, so souls stay at
        // 2,700.
        Assert.Equal(StateDefinition.STORE, state);
        Assert.Equal(2700, playerData.souls);
        click(view<IAPScreen>(ViewDefinition.IAP_SCREEN).m_exitButton);
        run(2f);
        Assert.Equal(StateDefinition.FLASHLIGHT_SELECT, state);
        // Leaving the store returns to flashlight select with the popup gone.
        Assert.Null(Object.FindObjectOfType<CurrencyConversionPopup>());

        restart();
        Assert.Equal(2, playerData.getFlashlightState(GDEItemKeys.Flashlight_MollisFlashlight).level);
        Assert.Equal(2700, playerData.souls);
    }

    [Fact]
    public void UpgradePricesGrowWithRarityAndLevel()
    {
        Assert.True(GDEDataManager.Init("gde_data", false));
        // A flashlight's next level costs its rarity's price times the level it has.
        (string id, int level, int price)[] flashlights =
        {
            (GDEItemKeys.Flashlight_MollisFlashlight, 1, 500), (GDEItemKeys.Flashlight_MollisFlashlight, 3, 1500),
            (GDEItemKeys.Flashlight_BusterBlade9000, 2, 1500), (GDEItemKeys.Flashlight_ScorchBlade9000R, 2, 2000),
        };
        // Mollis's rate is 500: level 1 costs 500, and level 3 costs 1,500. The two blades' rates
        // work out to 750 and 1,000.
        foreach ((string id, int level, int price) in flashlights)
        {
            Assert.Equal(price, new FlashlightState { id = id, level = level }.getUpgradePrice());
        }

        // A charm's costs its rarity's price times the level it goes to.
        (string id, int level, int price)[] charms =
        {
            (GDEItemKeys.Charm_toxicCharm, 1, 800), (GDEItemKeys.Charm_toxicCharm, 2, 1200),
            (GDEItemKeys.Charm_clashCharm, 1, 1200), (GDEItemKeys.Charm_pupCharm, 1, 2000),
        };
        // Toxic's rate is 400: going from 1 to 2 costs 800, and from 2 to 3 costs 1,200. Clash's
        // rate of 600 and pup's of 1,000 give the other two prices.
        foreach ((string id, int level, int price) in charms)
        {
            Assert.Equal(price, new CharmState { id = id, level = level }.getUpgradePrice());
        }
    }

    [Fact]
    public void WithoutEnoughSoulsAPurchaseGoesToTheStore()
    {
        PlayerData save = returningPlayer();
        save.levelData.level = 3;
        save.souls = 400;
        // Page 2 is the lantern, unlocked at level 3 for 1,500 souls, more than the 400 held.
        save.flashlightScreenData.currentPage = 2;
        FlashlightScreen screen = start(save);

        click(screen.m_flashlightPurchaseButton);
        Assert.Equal(StateDefinition.STORE, state);
        Assert.False(playerData.getFlashlightState(GDEItemKeys.Flashlight_FireflyLantern).purchased);

        // The same save starts again on the first page after the engine loop is reset, to try a
        // charm purchase with the same 400 souls.
        save.flashlightScreenData.currentPage = 0;
        EngineLoop.Reset();
        screen = start(save);
        screen.m_charmContainer.m_equipToggle.isOn = true;
        run(1f);
        click(screen.m_charmContainer.m_charmMenu.m_charmMenuContainer.m_purchaseButton);
        Assert.Equal(StateDefinition.STORE, state);
        Assert.Equal(400, playerData.souls);
        Assert.DoesNotContain(playerData.charmData.charmStates, x => x.purchased);
    }
}
