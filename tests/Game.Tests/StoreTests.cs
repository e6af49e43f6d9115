/*
 * Walks the store and the restore-purchases flow from the main menu. Purchases through the store
 * buttons are never completed, so the player's souls stay at their starting 1200. Content is
 * granted only when the test marks a product as paid through
 * InAppPurchasing.CompletePurchaseForTests. That call is keyed by product name, and a single pack
 * can grant several items at once.
 */
using EasyMobile;
using GameDataEditor;
using Xunit;

public class StoreTests : MenuTest
{
    [Fact]
    public void TheStoreListsTheProductsAndAnUnpaidPurchaseGrantsNothing()
    {
        start(atTheMenu());
        StateController states = app.getController<StateController>();
        view<MainMenuHud>(ViewDefinition.MAIN_MENU_HUD).m_storeButton.onClick.Invoke();
        run(3f);
        Assert.Equal(StateDefinition.STORE, states.currentState);
        IAPScreen store = view<IAPScreen>(ViewDefinition.IAP_SCREEN);
        Assert.Equal(("3,000", "$0.99"), (store.m_tinySoulBagItem.m_descriptionLabel.text, store.m_tinySoulBagItem.m_price.text));

        // The click helper looks up the button by name inside the store view.
        click(store, "tinySoulBagInfo");
        run(2f);
        Assert.Equal("A bag of 3,000 souls.", store.m_butlerDialogue.m_textMeshPro.text);

        store.m_tinySoulBagItem.m_purchaseButton.onClick.Invoke();
        run(3f);
        // The purchase is left unpaid, so the soul balance is unchanged and the butler asks the
        // player to try again.
        Assert.Equal(1200, playerData.souls);
        Assert.Contains("PLEASE TRY YOUR PURCHASE AGAIN.", store.m_butlerDialogue.m_textMeshPro.text);

        store.m_exitButton.onClick.Invoke();
        run(2f);
        Assert.Equal(StateDefinition.FLASHLIGHT_SELECT, states.currentState);
        Assert.Null(view<IAPScreen>(ViewDefinition.IAP_SCREEN));
    }

    [Fact]
    public void ARestoreFindsNothingAndOnlyAPaidProductGrantsItsContent()
    {
        start(atTheMenu());
        click(view<MainMenuScreen>(ViewDefinition.MAIN_MENU), "m_settingsButton");
        run(1f);
        view<SettingsScreen>(ViewDefinition.SETTINGS).m_restorePurchasesButton.onClick.Invoke();
        run(1f);
        Assert.Equal("Purchases have been restored!", view<GenericPopupChoice>(ViewDefinition.GENERIC_POPUP_CHOICE).m_body.text);
        // With nothing bought, restore shows its message but grants neither ad removal nor the
        // soul doubler.
        Assert.False(playerData.adsRemoved || playerData.soulDoublerObtained);

        InAppPurchasing.CompletePurchaseForTests("Teeny Soul Bag");
        InAppPurchasing.CompletePurchaseForTests("Ads Free Pack");

        // The bag adds its 3000 souls to the starting 1200. The ads pack sets ad removal and marks
        // the launch sale, the pup charm and Gorger's Lamp as purchased.
        Assert.Equal(1200 + 3000, playerData.souls);
        Assert.True(playerData.adsRemoved && playerData.launchSaleData.purchased);
        Assert.True(playerData.charmData.getCharmState(GDEItemKeys.Charm_pupCharm).purchased);
        Assert.True(playerData.getFlashlightState(GDEItemKeys.Flashlight_GorgersLamp).purchased);
    }
}
