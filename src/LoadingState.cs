/*
 * Runs the loading stage. On enter it grants ad privacy consent, starts game services on iPhone
 * when online and not yet started, and opens the splash. Each update waits until player data has
 * loaded and the splash reports finished, then closes the splash, applies audio settings, restores
 * owned purchases on iPhone and starts notifications if the player opted in. Players past the
 * gameplay tutorial go straight to flashlight select. Others go through OnLoginComplete: directly
 * when offline, or after the recovery popup exits when online.
 */
using UnityEngine;
using DG.Tweening;
#pragma warning disable 219
#pragma warning disable 168

public class LoadingState : CnCState
{
    public const float SPLASH_OPEN_DELAY = 0f;

    private SplashScreen m_splashScreen;
    private float m_splashTimer = 0f;

    /// <summary>
    /// Becomes non-null once the recovery popup opens; update checks it so the hand-off block does
    /// not run again every frame.
    /// </summary>
    private ValroVelRecoveryPopup m_valroVelAccountRecovery;

    //+++++++++++++
    public override void enter()
    {
        EasyMobile.Advertising.GrantDataPrivacyConsent();

        if (Application.platform == RuntimePlatform.IPhonePlayer
            && Application.internetReachability != NetworkReachability.NotReachable
            && !EasyMobile.GameServices.IsInitialized())
        {
            EasyMobile.GameServices.Init();
        }
        m_splashTimer = 0f;
        m_splashScreen = m_viewController.open<SplashScreen>(ViewDefinition.SPLASH);
    }

    //++++++++++++++
    private void checkForOwnership()
    {
        //check if player has bought the Ads-Free Pack but got signed out
        //restore this purchase
        if (EasyMobile.InAppPurchasing.IsProductOwned("Remove Ads"))
        {
            m_dataController.playerData.adsRemoved = true;
        }

        //check if player has bought the Soul Doubler IAP but got signed out
        //restore this purchase
        if (EasyMobile.InAppPurchasing.IsProductOwned("Soul Doubler"))
        {
            m_dataController.playerData.soulDoublerObtained = true;
        }

        //check if player has bought the limited Sale Pack but got signed out
        //restore this purchase
        if (EasyMobile.InAppPurchasing.IsProductOwned("Launch Sale - Ads Free Pack"))
        {
            m_dataController.playerData.adsRemoved = true;
            // Besides removing ads, the sale pack unlocks and unhides a charm and marks a
            // flashlight purchased and unlocked.
            CharmState chaS = m_dataController.playerData.charmData.getCharmState(GameDataEditor.GDEItemKeys.Charm_pupCharm);
            chaS.purchased = true;
            chaS.hidden = false;

            FlashlightState fs = m_dataController.playerData.getFlashlightState(GameDataEditor.GDEItemKeys.Flashlight_GorgersLamp);
            fs.purchased = true;
            fs.locked = false;
        }
        // Saved whether or not any product was found.
        m_dataController.save();
    }

    //++++++++++++++
    public override void update(float p_delta)
    {
        // Nothing proceeds until data is loaded, since every step below reads playerData.
        if (!m_dataController.m_dataLoaded)
            return;

        if (m_splashScreen != null && m_splashScreen.m_finished
            && m_valroVelAccountRecovery == null)
        {
            m_viewController.close(ViewDefinition.SPLASH);
            DialogueMenu.instance.initialize();

            PlayerData playerData = m_dataController.playerData;
            AudioController.EnableMusic(playerData.settings.musicEnabled);
            // SFX is muted by setting its volume to 0 rather than by disabling it.
            AudioController.SetCategoryVolume("SFX", playerData.settings.soundEnabled ? 1f : 0);

            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                checkForOwnership();
            }

            if (playerData.initialNotificationOptInGiven)
            {
                m_notificationController.startNotificationCycle();
            }

            //logic for ValroVel Account Recovery messages
            if (!playerData.tutorialData.tutorialGameplayFinished)
            {
                //need internet check after account recovery
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    OnLoginComplete();
                }
                else //check server for tutorial completion, if has internet connection
                {
                    m_valroVelAccountRecovery = m_viewController.open<ValroVelRecoveryPopup>(ViewDefinition.VALROVEL_ACCOUNT_RECOVERY);
                    // The state change waits for the popup's Exit event instead of happening here.
                    m_valroVelAccountRecovery.Exit += OnLoginComplete;
                }
            }
            else
            {
                m_stateController.changeState(StateDefinition.FLASHLIGHT_SELECT);
            }
        }
    }

    //++++++++++++++
    private void OnLoginComplete()
    {
        // Reads the flag again when called, so the route follows its value at that moment. An
        // unfinished tutorial sets the starting flashlight, normal mode and starting room before
        // the intro cutscene.
        if (!m_dataController.playerData.tutorialData.tutorialGameplayFinished)
        {
            m_dataController.playerData.lastFlashlight = GameDataEditor.GDEItemKeys.Flashlight_MollisFlashlight;
            m_gameController.m_gameMode = GameState.GameMode.NORMAL;
            m_gameController.m_startingRoomName = GameDataEditor.GDEItemKeys.Room_HauntedRoom;
            m_stateController.changeState(StateDefinition.INTRO_CUTSCENE);
        }
        else
        {
            m_stateController.changeState(StateDefinition.FLASHLIGHT_SELECT);
        }
    }
}
