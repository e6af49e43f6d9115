/*
 * Shows the settings view: on open it fades in, sets the music, sound and timer toggles from the
 * saved player settings, and shows the cloud-account state. On Android it reveals achievements and
 * leaderboards only after the game-services login succeeds. Button and toggle handlers are
 * attached in open through addListeners and detached in close through removeListeners, so each
 * open must be paired with a close or handlers would stack. Toggle handlers write straight into
 * the shared PlayerData held by DataController, and only the timer toggle also calls save.
 * Returning from the account screen triggers a delayed refresh of the account section.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;

using EasyMobile;
using PlayFab;


using DG.Tweening;

public class SettingsScreen : CnCView 
{
    public CanvasGroup      m_canvasGroup;
    public UIBackground     m_background;

    public TextMeshProUGUI  m_facebookInfo;
    
    public DownPressToggle  m_musicToggle;
    public DownPressToggle  m_soundToggle;

    public Button           m_achievementsButton;
    public Button           m_leaderboardsButton;
    public DownPressToggle  m_speedRunToggle;
    public Button           m_discordButton;
    public Button           m_restorePurchasesButton;
    public Button           m_moreGamesButton;

    public Button           m_backButton;

    [Header("Credits")]
    public Button           m_tomTwitterButton;
    public Button           m_philTwitterButton;
    public Button           m_cesarTwitterButton;
    public Button           m_lorriTecButton;
    public Button           m_valroVelStudiosButton;

    [Header("Solvavan Boy Account")]
    public Button               m_valroVelAccountButton;
    public TextMeshProUGUI      m_valroVelAccountLabel;
    public GameObject           m_solvavanBadge;
    public GameObject           m_noInternetText;
    /// <summary>
    /// Content rect whose top offset open pulls down when m_iPhoneX is set.
    /// </summary>
    public RectTransform        m_content;

    [Header("Device Id")]
    public TextMeshProUGUI  m_deviceId;

    public override void open()
    {
        // The content's top edge is moved 14 units below the parent's top, and offsetMax.x is kept
        // as it is.
        if( m_iPhoneX )
        {
            m_content.offsetMax = new Vector2( m_content.offsetMax.x, -14 );
        }

        // Listeners are added on every open and removed in close, so opening twice without a close
        // in between would register each handler twice.
        addListeners();

        // start faded out and fade our screen in
        m_canvasGroup.alpha = 0;
        // The alpha was just set to 0, so this tween runs from 0 to 1 and the screen is fully
        // visible after one second.
        m_canvasGroup.DOFade( 1f, 1f );

        m_background.fade( 0f, 1f, 1f );

        DataController      dataController          = m_controller.getController<DataController>();
        PlayerData          playerData              = dataController.playerData;

        // The toggles are set from the persisted settings each time the screen opens, so changes
        // made elsewhere show up here.
        m_musicToggle.setIsOn( playerData.settings.musicEnabled );
        m_soundToggle.setIsOn( playerData.settings.soundEnabled );
        m_speedRunToggle.setIsOn( playerData.settings.displayTimer );

        // Picks one of three account states to show: no internet, logged in with cloud save, or a
        // sign-in button.
        RefreshSolvavanButton();

        // On Android, restore purchases, achievements and leaderboards start hidden, and only
        // achievements and leaderboards can come back, through OnUserLoginSuccessAndroid.
        if( Application.platform == RuntimePlatform.Android )
        {
            // hide achievements on android for now (we don't have a proper achievements screen)
            m_restorePurchasesButton.gameObject.SetActive( false );
            m_achievementsButton.gameObject.SetActive( false );
            m_leaderboardsButton.gameObject.SetActive( false );

            // listen for player logging in
            // once logged in then show leaderboards
            // android needs this due to google players
            // a player isn't logged in by default
            m_deviceId.text = m_dataController.playerData.solvavanAccountData.androidDeviceId;

            // Without a network the game-services login is not attempted, so achievements and
            // leaderboards stay hidden for this opening.
            if (Application.internetReachability != NetworkReachability.NotReachable) {
                // Both handlers are subscribed together and each one removes both, so only the
                // first login result of this attempt is handled.
                EasyMobile.GameServices.UserLoginSucceeded   += OnUserLoginSuccessAndroid;
                EasyMobile.GameServices.UserLoginFailed      += OnUserLoginFailedAndroid;

                // If services are not initialized, Init is called and the success or failure event
                // finishes the work. Otherwise the success path runs at once, which also
                // unsubscribes the two handlers added just above.
                if (!EasyMobile.GameServices.IsInitialized()) {
                    EasyMobile.GameServices.Init();
                } else {
                    OnUserLoginSuccessAndroid();
                }
            }
        }
        else
        {
            // Off Android, the iOS device id is shown and achievements are re-evaluated right
            // away, with no login wait.
            m_deviceId.text = m_dataController.playerData.solvavanAccountData.iosDeviceId;

            // re-evaluate
            m_achievementsController.EvaluateAchievements();
        }
    }

    /// <summary>
    /// Unsubscribing first makes this a one-shot reaction to the login started in open. It then
    /// shows both buttons and re-evaluates achievements.
    /// </summary>
    private void OnUserLoginSuccessAndroid()
    {
        EasyMobile.GameServices.UserLoginSucceeded       -= OnUserLoginSuccessAndroid;
        EasyMobile.GameServices.UserLoginFailed          -= OnUserLoginFailedAndroid;

        m_achievementsButton.gameObject.SetActive( true );

        // re-evaluate
        m_achievementsController.EvaluateAchievements();
        
        m_leaderboardsButton.gameObject.SetActive( true );
    }

    /// <summary>
    /// Only detaches both handlers, so the buttons hidden in open stay hidden.
    /// </summary>
    private void OnUserLoginFailedAndroid()
    {
        EasyMobile.GameServices.UserLoginSucceeded       -= OnUserLoginSuccessAndroid;
        EasyMobile.GameServices.UserLoginFailed          -= OnUserLoginFailedAndroid;
    }

    /// <summary>
    /// Removes the handlers added in open before the base close runs.
    /// </summary>
    public override void close()
    {
        removeListeners();
        base.close();
    }

    /// <summary>
    /// Polls backButtonPressed each frame, so a back input closes the screen the same way the back
    /// button does.
    /// </summary>
    private void Update()
    {
        if( backButtonPressed )
        {
            OnBackButton();
        }
    }

    /// <summary>
    /// Hides the whole account section at once. It then rebuilds the section after a one-second
    /// DOTween delayed call, so the state changed by the account screen is read a second after that
    /// screen exits.
    /// </summary>
    private void RefreshSolvavanButtonWithDelay()
    {
        m_solvavanBadge.SetActive( false );
        Utils.setActive(m_valroVelAccountLabel, false);
        Utils.setActive(m_valroVelAccountButton, false);

        DOVirtual.DelayedCall( 1f, RefreshSolvavanButton );
    }

    /// <summary>
    /// The checks run in order, so no internet wins even when a PlayFab session exists. Example:
    /// online and logged in but with cloud save not set up falls to the last branch and shows the
    /// account button.
    /// </summary>
    private void RefreshSolvavanButton()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            m_solvavanBadge.SetActive( false );
            Utils.setActive(m_valroVelAccountLabel, false);
            Utils.setActive(m_valroVelAccountButton, false);
            m_noInternetText.SetActive( true );
        }
        else if( PlayFabClientAPI.IsClientLoggedIn() && m_dataController.IsCloudSaveSetup() )
        {
            m_solvavanBadge.SetActive( true );
            Utils.setActive(m_valroVelAccountButton, false);
            Utils.setActive(m_valroVelAccountLabel, true);
            
            // The newline and the TextMeshPro color tag put the stored username on its own line in
            // white.
            m_valroVelAccountLabel.text = string.Format("LOGGED IN AS:\n<color=white>{0}",m_dataController.playerData.solvavanAccountData.username);

            m_noInternetText.SetActive( false );
        }
        else{
            m_solvavanBadge.SetActive( false );
            Utils.setActive(m_valroVelAccountLabel, false);
            Utils.setActive(m_valroVelAccountButton, true);
            m_noInternetText.SetActive( false );
        }
    }

    /// <summary>
    /// Every handler added here needs its twin in removeListeners. Otherwise it would survive close
    /// and be added again on the next open.
    /// </summary>
    private void addListeners()
    {
        this.m_musicToggle.addOnClickAction( OnMusicToggle );
        this.m_soundToggle.addOnClickAction( OnSoundToggle );

        this.m_achievementsButton.onClick.AddListener( OnAchivementsButton );
        this.m_leaderboardsButton.onClick.AddListener( OnLeaderboardsButton );
        this.m_speedRunToggle.addOnClickAction(OnSpeedRunToggle);
        
        this.m_discordButton.onClick.AddListener( OnDiscordButton );
        this.m_restorePurchasesButton.onClick.AddListener( OnRestorePurchasesButton );
        this.m_moreGamesButton.onClick.AddListener( OnMoreGamesButton );

        this.m_backButton.onClick.AddListener( OnBackButton );

        this.m_tomTwitterButton.onClick.AddListener( OnTomTwitterButton );
        this.m_philTwitterButton.onClick.AddListener( OnPhilTwitterButton );
        this.m_cesarTwitterButton.onClick.AddListener( OnCesarTwitterButton );
        this.m_lorriTecButton.onClick.AddListener( OnLorriTecTwitterButton );
        this.m_valroVelStudiosButton.onClick.AddListener( OnValroVelStudiosButton );

        this.m_valroVelAccountButton.onClick.AddListener( ValroVelAccountButton );
    }
    
    private void removeListeners()
    {
        this.m_musicToggle.removeOnClickAction( OnMusicToggle );
        this.m_soundToggle.removeOnClickAction( OnSoundToggle );
       
        this.m_achievementsButton.onClick.RemoveListener( OnAchivementsButton );
        this.m_leaderboardsButton.onClick.RemoveListener( OnLeaderboardsButton );
        this.m_speedRunToggle.removeOnClickAction( OnSpeedRunToggle );
        this.m_discordButton.onClick.RemoveListener( OnDiscordButton );
        this.m_restorePurchasesButton.onClick.RemoveListener( OnRestorePurchasesButton );
        this.m_moreGamesButton.onClick.RemoveListener( OnMoreGamesButton );

        this.m_backButton.onClick.RemoveListener( OnBackButton );

         this.m_tomTwitterButton.onClick.RemoveListener( OnTomTwitterButton );
        this.m_philTwitterButton.onClick.RemoveListener( OnPhilTwitterButton );
        this.m_cesarTwitterButton.onClick.RemoveListener( OnCesarTwitterButton );
        this.m_lorriTecButton.onClick.RemoveListener( OnLorriTecTwitterButton );
        this.m_valroVelStudiosButton.onClick.RemoveListener( OnValroVelStudiosButton );

        this.m_valroVelAccountButton.onClick.RemoveListener( ValroVelAccountButton );
    }

    /// <summary>
    /// Writes the setting into the shared PlayerData and applies it to the audio system at once.
    /// Nothing is saved here.
    /// </summary>
    private void OnMusicToggle( bool p_on )
    {
        DataController      dataController          = m_controller.getController<DataController>();
        PlayerData          playerData              = dataController.playerData;
       
        playerData.settings.musicEnabled            = p_on;

        AudioController.EnableMusic( playerData.settings.musicEnabled );
    }

    private void OnSoundToggle( bool p_on )
    {
        // Sound is muted through the SFX category volume, 1 for on and 0 for off.
        AudioCategory category = AudioController.GetCategory("SFX");
        category.Volume = p_on ? 1f : 0f;

        DataController      dataController          = m_controller.getController<DataController>();
        PlayerData          playerData              = dataController.playerData;
        playerData.settings.soundEnabled            = p_on;
    }

    /// <summary>
    /// Opens the account screen on the create-account panel without animation. Subscribing to its
    /// Exit means that leaving it refreshes this screen's account section after a delay.
    /// </summary>
    private void ValroVelAccountButton()
    {
        SolvavanAccountScreen screen = m_viewController.open < SolvavanAccountScreen >( ViewDefinition.VALROVEL_ACCOUNT_SCREEN );
        screen.showCreateAccountDialogue( false );
        screen.Exit += RefreshSolvavanButtonWithDelay;
    }

    private void OnAchivementsButton()
    {
        GameServices.ShowAchievementsUI();
    }

    private void OnLeaderboardsButton()
    {
        GameServices.ShowLeaderboardUI();
    }

    /// <summary>
    /// Unlike the audio toggles, this one persists immediately through save.
    /// </summary>
    private void OnSpeedRunToggle(bool p_on)
    {
        m_dataController.playerData.settings.displayTimer = p_on;
        m_dataController.save();
    }

    private void OnDiscordButton()
    {
        Application.OpenURL("https://www.discord.gg/exampleinvite");
    }

    /// <summary>
    /// Clears m_grantItemsVisual on the IAP controller before restoring. Both result handlers are
    /// attached before RestorePurchases, so a result raised during the call still reaches them.
    /// </summary>
    private void OnRestorePurchasesButton()
    {
        m_iapController.m_grantItemsVisual  = false;

        InAppPurchasing.RestoreCompleted    += OnRestoreComplete;
        InAppPurchasing.RestoreFailed       += OnRestoreFailed;
        InAppPurchasing.RestorePurchases();
    }

    /// <summary>
    /// Detaches both result handlers so each restore request reports only once, then shows a
    /// success popup.
    /// </summary>
    private void OnRestoreComplete()
    {
        InAppPurchasing.RestoreCompleted    -= OnRestoreComplete;
        InAppPurchasing.RestoreFailed       -= OnRestoreFailed;

        GenericPopupChoice popupChoice      = m_viewController.open<GenericPopupChoice>(ViewDefinition.GENERIC_POPUP_CHOICE);
        popupChoice.setPopupInfo( "Success", "Purchases have been restored!",  false );
    }

    /// <summary>
    /// Does the same cleanup as the success path, then shows a failure popup.
    /// </summary>
    private void OnRestoreFailed()
    {
        InAppPurchasing.RestoreCompleted    -= OnRestoreComplete;
        InAppPurchasing.RestoreFailed       -= OnRestoreFailed;

        GenericPopupChoice popupChoice      = m_viewController.open<GenericPopupChoice>(ViewDefinition.GENERIC_POPUP_CHOICE);
        popupChoice.setPopupInfo( "Failed", "Failed to restore purchases.",  false );
    }

    private void OnMoreGamesButton()
    {
        Application.OpenURL("http://www.publisher.example/");
    }

    /// <summary>
    /// Used both by the back button and by the back-press poll in Update.
    /// </summary>
    private void OnBackButton()
    {
        m_viewController.close(ViewDefinition.SETTINGS);
    }

    /// <summary>
    /// The five credit handlers each just open a fixed external page.
    /// </summary>
    private void OnTomTwitterButton()
    {
        Application.OpenURL("https://twitter.com/team_member_one");
    }

    private void OnPhilTwitterButton()
    {
        Application.OpenURL("https://twitter.com/team_member_two");
    }

    private void OnCesarTwitterButton()
    {
        Application.OpenURL("https://twitter.com/team_member_three");
    }

    private void OnLorriTecTwitterButton()
    {
        Application.OpenURL("https://twitter.com/publisher_account");
    }

    private void OnValroVelStudiosButton()
    {
        Application.OpenURL("https://twitter.com/developer_account");
    }
}
