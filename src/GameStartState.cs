/*
 * Starts a run: enter initializes the game, the flashlight stats and the run's treasures, sets up
 * the dark overlay at canvas order 0 and opens the HUD. A coroutine then loads the Game scene
 * additively. The run timer start and the switch to GAME_ENTER_ROOM wait until that scene is
 * loaded and active.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using BlendModes;

public class GameStartState : CnCState
{
    private DarkOverlayController m_darkOverlayController;

    public override void enter()
    {
        m_gameController = m_controller.getController<GameController>();
        m_gameController.initializeGame();
        m_gameController.setupStatsForFlashlight();
        m_gameController.generateTreasuresForRun();

        m_darkOverlayController = m_controller.getController<DarkOverlayController>();
        m_darkOverlayController.setupOverlay();
        m_darkOverlayController.setCanvasOrder(0);

        m_viewController.open<GameHud>(ViewDefinition.GAME_HUD);
        m_controller.StartCoroutine(appendGameScene());
    }

    private IEnumerator appendGameScene(){
        Scene gameScene = SceneManager.GetSceneByName("Game");
        // A Game scene left loaded is unloaded first, so only one copy exists.
        if(gameScene.isLoaded){
            yield return SceneManager.UnloadSceneAsync(gameScene);
        }
        yield return SceneManager.LoadSceneAsync("Game", LoadSceneMode.Additive); 
        // Looked up again after loading; making it the active scene means objects created
        // afterwards are placed in it.
        gameScene = SceneManager.GetSceneByName("Game");
        SceneManager.SetActiveScene(gameScene);
        
        m_timeController.OnRunStart();
        m_stateController.changeState(StateDefinition.GAME_ENTER_ROOM);
    }
}
