/*
 * Tests the main menu's popups through button clicks and a simulated Escape key. It covers the
 * settings toggles and the saved timer, and the What's New popup shown once in place of the login
 * bonus. It also covers the launch sale offered after four runs, whose purchase ends in an error
 * popup, and the quit prompt reached by pressing back on the title.
 */
using UnityEngine;
using Xunit;

public class MenuPopupTests : MenuTest
{
    /// <summary>
    /// Holds Escape for one frame at 60 frames a second, then releases every key.
    /// </summary>
    private static void pressBack()
    {
        Input.PressKey(KeyCode.Escape);
        run(1f / 60f);
        Input.ReleaseAll();
    }

    [Fact]
    public void SettingsToggleMusicSoundAndTheTimerWhichIsSaved()
    {
        start(atTheMenu());
        click(view<MainMenuScreen>(ViewDefinition.MAIN_MENU), "m_settingsButton");
        run(1f);
        SettingsScreen settings = view<SettingsScreen>(ViewDefinition.SETTINGS);
        Assert.True(settings.m_musicToggle.m_isOn && settings.m_soundToggle.m_isOn && !settings.m_speedRunToggle.m_isOn);

        // OnPointerClick is called with null event data, and each call switches one toggle from
        // its state above.
        settings.m_musicToggle.OnPointerClick(null);
        settings.m_soundToggle.OnPointerClick(null);
        settings.m_speedRunToggle.OnPointerClick(null);

        // Music and sound are read from the live data, and the timer from what was written to the
        // device.
        Assert.False(playerData.settings.musicEnabled || playerData.settings.soundEnabled);
        Assert.True(saved().settings.displayTimer);
        settings.m_backButton.onClick.Invoke();
        run(1f);
        Assert.Null(view<SettingsScreen>(ViewDefinition.SETTINGS));
    }

    [Fact]
    public void WhatsNewShowsOnceInsteadOfTheLoginBonus()
    {
        PlayerData save = returningPlayer();
        // Clearing shown1 makes the What's New popup due on this start, and the login bonus popup
        // is then not shown.
        save.whatsNewData.shown1 = false;
        start(save);
        WhatsNewPopup whatsNew = view<WhatsNewPopup>(ViewDefinition.WHATS_NEW_SCREEN);
        Assert.Null(view<LoginBonusPopup>(ViewDefinition.LOGIN_BONUS_POPUP));

        whatsNew.m_nextButton.onClick.Invoke();
        whatsNew.m_closeButton.onClick.Invoke();
        // Eleven seconds of frames pass before the popup is expected to be gone and shown1 saved.
        run(11f);
        Assert.Null(view<WhatsNewPopup>(ViewDefinition.WHATS_NEW_SCREEN));
        Assert.True(saved().whatsNewData.shown1);
    }

    [Fact]
    public void AfterFourRunsTheSaleIsOfferedAndItsPurchaseIsAnsweredUnpaid()
    {
        PlayerData save = atTheMenu();
        // Four completed runs make the sale popup appear one second after the start.
        save.totalRunsCompleted = 4;
        start(save);
        run(1f);
        SalePromotion sale = view<SalePromotion>(ViewDefinition.SALE_PROMOTION);

        sale.m_launchSaleItem.m_purchaseButton.onClick.Invoke();
        run(1f);

        Assert.Equal("UH-OH", view<GenericPopupChoice>(ViewDefinition.GENERIC_POPUP_CHOICE).m_title.text);
        Assert.False(playerData.launchSaleData.purchased || playerData.adsRemoved);
        // The unpaid purchase leaves the sale unpurchased and ads not removed, with disableCount
        // at 3.
        Assert.Equal(3, playerData.launchSaleData.disableCount);
    }

    [Fact]
    public void BackOnTheTitleAsksToQuitAndQuittingEndsTheProgram()
    {
        start(atTheMenu());
        pressBack();
        run(1f);
        pressBack();
        GenericPopupChoice prompt = view<GenericPopupChoice>(ViewDefinition.GENERIC_POPUP_CHOICE);
        Assert.Equal("QUIT GAME?", prompt.m_title.text);

        // Continue on the quit prompt sets EngineLoop's quitRequested flag, which the test reads
        // instead of the program ending.
        prompt.m_continueButton.onClick.Invoke();

        Assert.True(EngineLoop.quitRequested);
    }
}
