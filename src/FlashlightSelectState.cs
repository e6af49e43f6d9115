using System.Collections;
using UnityEngine;
using GameDataEditor;

/// <summary>
/// The main menu: opens the main menu with its flashlight screen and does what the screen's buttons
/// ask for: a run in the chosen mode, the room or boss picker, the store, or the settings on top.
/// </summary>
public class FlashlightSelectState : CnCState
{
    public const float TRANSITION_DURATION = 0.5f;

    private MainMenuScreen m_mainMenuScreen;
    private FlashlightScreen m_flashlightScreen;

    public override void enter()
    {
        m_mainMenuScreen = m_viewController.open<MainMenuScreen>(ViewDefinition.MAIN_MENU);
        m_flashlightScreen = m_mainMenuScreen.flashlightScreen;

        m_flashlightScreen.playPressedAction += OnPlayPressed;
        m_flashlightScreen.hardModePressedAction += OnHardModePressed;
        m_flashlightScreen.bossRushAction += OnBossRush;
        m_flashlightScreen.singleRoomAction += OnSingleRoom;
        m_flashlightScreen.singleBossAction += OnSingleBoss;
        m_flashlightScreen.storePressedAction += OnStorePressed;
        m_flashlightScreen.settingsPressedAction += OnSettingsPressed;
    }

    /// <summary>
    /// Popups may leave for another state too (the currency popup goes to the store), so the menu
    /// and that popup close here whichever way the state is left; the popup first, as its close
    /// calls back into the menu.
    /// </summary>
    public override void exit()
    {
        m_flashlightScreen.playPressedAction -= OnPlayPressed;
        m_flashlightScreen.hardModePressedAction -= OnHardModePressed;
        m_flashlightScreen.bossRushAction -= OnBossRush;
        m_flashlightScreen.singleRoomAction -= OnSingleRoom;
        m_flashlightScreen.singleBossAction -= OnSingleBoss;
        m_flashlightScreen.storePressedAction -= OnStorePressed;
        m_flashlightScreen.settingsPressedAction -= OnSettingsPressed;

        m_viewController.close(ViewDefinition.CURRENCY_CONVERSION_POPUP);
        m_viewController.close(ViewDefinition.SETTINGS);
        m_viewController.close(ViewDefinition.MAIN_MENU_HUD);
        m_viewController.close(ViewDefinition.MAIN_MENU);
    }

    private void OnPlayPressed()
    {
        startRun(GameState.GameMode.NORMAL, m_flashlightScreen.m_playButton);
    }

    /// <summary>
    /// GameState.GameMode has no hard mode of its own, so a hard-mode run starts as a normal one.
    /// </summary>
    private void OnHardModePressed()
    {
        startRun(GameState.GameMode.NORMAL, m_flashlightScreen.m_hardModeButton);
    }

    private void OnBossRush()
    {
        startRun(GameState.GameMode.BOSS_RUSH, m_flashlightScreen.m_bossRushButton);
    }

    /// <summary>The room picker sets the starting room, then starts the run itself.</summary>
    private void OnSingleRoom()
    {
        chooseRun(GameState.GameMode.SINGLE_ROOM);
        m_controller.StartCoroutine(transitionTo(StateDefinition.LEVEL_SELECT, m_flashlightScreen.m_singleRoomButton.transform.position));
    }

    private void OnSingleBoss()
    {
        chooseRun(GameState.GameMode.SINGLE_BOSS);
        m_controller.StartCoroutine(transitionTo(StateDefinition.LEVEL_SELECT, m_flashlightScreen.m_singleBossButton.transform.position));
    }

    private void OnStorePressed()
    {
        m_controller.StartCoroutine(transitionTo(StateDefinition.STORE, Vector2.zero));
    }

    private void OnSettingsPressed()
    {
        m_viewController.open<SettingsScreen>(ViewDefinition.SETTINGS);
    }

    /// <summary>A run takes the flashlight chosen on the screen.</summary>
    private void chooseRun(GameState.GameMode p_mode)
    {
        m_gameController.setFlashlight(m_dataController.playerData.currentFlashlight);
        m_gameController.m_gameMode = p_mode;
    }

    /// <summary>Runs start in the first room; the modes differ in what the rooms hold.</summary>
    private void startRun(GameState.GameMode p_mode, UnityEngine.UI.Button p_button)
    {
        chooseRun(p_mode);
        m_gameController.m_startingRoomName = GDEItemKeys.Room_HauntedRoom;
        m_controller.StartCoroutine(transitionTo(StateDefinition.GAME_START, p_button.transform.position));
    }

    private IEnumerator transitionTo(StateDefinition p_state, Vector2 p_from)
    {
        m_transitionController.animateCloseOnUIElement(p_from, TRANSITION_DURATION, 0f);
        yield return new WaitForSeconds(TRANSITION_DURATION);
        m_stateController.changeState(p_state);

        // A run's own states open the overlay again; the menus need it open now.
        if (p_state != StateDefinition.GAME_START)
        {
            m_transitionController.open(Vector2.zero, TRANSITION_DURATION);
        }
    }
}
