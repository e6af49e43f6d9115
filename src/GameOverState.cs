/*
 * Shows the game-over screen, first playing an interstitial on every second death when ads are not
 * removed and one is ready. When an ad is shown, the screen opens from the completion handler
 * instead of from enter.
 */
using BlendModes;
using EasyMobile;
using UnityEngine;

public class GameOverState : CnCState
{
    public const int DEATH_COUNT_TO_SHOW_AD = 2;
    /// <summary>
    /// Held on the state instance, so it counts across entries and resets only when an ad is shown.
    /// A second death with no ad ready leaves it at 2, so the next death tries again.
    /// </summary>
    private int m_deathCount;
    private GameOverScreen m_gameOverScreen;
    private bool m_showingInterstitialAd;
    public override void enter()
    {
        m_deathCount ++;

        m_showingInterstitialAd = false;
        m_gameOverScreen = null;

        DataController dataController = m_controller.GetComponent<DataController>();
        PlayerData playerData = dataController.playerData;

        // Attached on every entry and removed in exit, so each visit holds one subscription.
        Advertising.InterstitialAdCompleted += InterstitialAdCompleteHandler;
        if (m_deathCount >= DEATH_COUNT_TO_SHOW_AD && !playerData.adsRemoved)
        {
            bool readyToShowInterstitial = Advertising.IsInterstitialAdReady();
            if (readyToShowInterstitial)
            {
                m_deathCount = 0;
                m_showingInterstitialAd = true;
                Advertising.ShowInterstitialAd();
            }
        }

        if (!m_showingInterstitialAd)
        {
            openGameScreen();
        }
    }

    public override void exit()
    {
        Advertising.InterstitialAdCompleted -= InterstitialAdCompleteHandler;
        m_viewController.close(ViewDefinition.GAMEOVER);
    }

    private void InterstitialAdCompleteHandler(InterstitialAdNetwork p_network, AdLocation p_location)
    {
        m_showingInterstitialAd = false;
        openGameScreen();
    }

    private void openGameScreen()
    {
        // The null check keeps the screen from opening twice if both enter and the handler reach
        // here.
        if (m_gameOverScreen == null)
        {
            m_gameOverScreen = m_viewController.open<GameOverScreen>(ViewDefinition.GAMEOVER);
        }
    }
}
