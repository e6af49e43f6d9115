/*
 * Freezes game time and shows the pause screen, routing its four buttons. Resume closes the screen
 * and counts down back into play, and restart unloads the Game scene and goes to GAME_START. Exit
 * banks the collected currency and unloads to flashlight select, and settings opens a screen on
 * top. exit sets the time scale back to 1, so leaving by any route unfreezes play.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
public class GamePauseState : CnCState
{
    private EffectsController m_effects;
    private PauseScreen m_pauseScreen;
    private GameHud m_gameHud;
    
    public override void enter()
    {
        GameTime.timeScale = 0f;
        m_effects = m_controller.getController<EffectsController>();
        m_pauseScreen = m_viewController.open<PauseScreen>(ViewDefinition.PAUSE_SCREEN);
        m_pauseScreen.playAction += OnPlayButton;
        m_pauseScreen.restartAction += OnRestartButton;
        m_pauseScreen.exitAction += OnExitButton;
        m_pauseScreen.settingsAction += OnSettingsButton;
        m_gameHud = m_viewController.getView<GameHud>(ViewDefinition.GAME_HUD);
    }

    /// <summary>
    /// Detaches all four handlers; the resume, restart and exit paths call this first, so a second
    /// press can't start a second transition.
    /// </summary>
    private void removeListeners(){
        m_pauseScreen.playAction -= OnPlayButton;
        m_pauseScreen.restartAction -= OnRestartButton;
        m_pauseScreen.exitAction -= OnExitButton;
        m_pauseScreen.settingsAction -= OnSettingsButton;
    }

    public override void exit()
    {
        GameTime.timeScale = 1f;
        base.exit();
    }

    /// <summary>
    /// The HUD is unpaused and the screen closed before the half-second wait that leads into the
    /// countdown state.
    /// </summary>
    private void OnPlayButton()
    {
        m_gameHud.OnUnpause();
        removeListeners();
        m_viewController.close(ViewDefinition.PAUSE_SCREEN);
        m_stateController.StartCoroutine(waitTilClose());
    }

    private IEnumerator waitTilClose(){
        yield return new WaitForSeconds(0.5f); //so moat sprite lines up correctly
        m_stateController.changeState(StateDefinition.GAME_COUNT_DOWN);
    }

    public void OnRestartButton()
    {
        // Listeners are detached here so only one restart coroutine starts.
        removeListeners();
        m_gameController.StartCoroutine(transitionToGame());
    }

    public void OnExitButton()
    {
        removeListeners();
        m_gameController.StartCoroutine(transitionToFlashlightScreen());
    }

    /// <summary>
    /// Listeners stay attached, so the pause buttons still work after settings is used.
    /// </summary>
    public void OnSettingsButton()
    {
        //NORMALLY I WOULD NOT LEAVE A VIEW OPEN DURING MULTIPLE STATES BUT THIS NEEDS
        //VIEWED IN GAME AND IN FLASHLIGHT AND PAUSE, WHERE NORMALLY IT WOULD BE CLOSED
         m_viewController.open<SettingsScreen>(ViewDefinition.SETTINGS);
    }

    private IEnumerator transitionToFlashlightScreen()
    {
        // Souls and ectoplasm from this run are given before the Game scene is unloaded.
        m_economyController.giveSoulCurrency(m_gameController.gameState.totalSoulsCollected, "gameplay");
        m_economyController.giveEcoplasmCurrency(m_gameController.gameState.totalEctoplasmCollected, "gameplay");
        m_transitionController.close(Vector2.zero, 0.5f, 0f);
        yield return new WaitForSeconds(0.5f);
        // Unloads only when the Game scene is loaded.
        Scene gameScene = SceneManager.GetSceneByName("Game");
        if(gameScene.isLoaded){
            yield return SceneManager.UnloadSceneAsync("Game");
        }
        // The transition reopens only after the unload finishes, so the screen stays covered
        // during it.
        m_transitionController.open(Vector2.zero, 0.5f);
        m_viewController.close(ViewDefinition.GAME_HUD);
        m_viewController.close(ViewDefinition.PAUSE_SCREEN);
        m_stateController.changeState(StateDefinition.FLASHLIGHT_SELECT);

       
    }

    /// <summary>
    /// Restart gives no currency for the run, unlike the exit path.
    /// </summary>
    private IEnumerator transitionToGame()
    {
        m_transitionController.close(Vector2.zero, 0.5f, 0f);
        yield return new WaitForSeconds(0.5f);
        yield return SceneManager.UnloadSceneAsync("Game");
        m_transitionController.open(Vector2.zero, 0.5f);
        m_viewController.close(ViewDefinition.GAME_HUD);
        m_viewController.close(ViewDefinition.PAUSE_SCREEN);
        m_stateController.changeState(StateDefinition.GAME_START);
        // After the change to GAME_START, the black overlay is enabled and unused assets and
        // garbage are freed.
        m_effects.EnableBlackOverlay();
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
}
