/*
 * Freezes game time while the countdown view is shown. Exiting restores normal time, runs the
 * HUD's unpause action and closes the countdown view.
 */
using DG.Tweening;
using UnityEngine;

public class GameCountdownState : CnCState
{
  //---------------------------------------------------------------------------//
  // Lifecycle
  //---------------------------------------------------------------------------//
  public GameCountdownState() { }

  public override void enter()
  {
    // A zero time scale holds GameTime-driven updates still until exit sets it back to 1.
    GameTime.timeScale = 0.0f;
    m_viewController.open<GameCountdownScreen>(ViewDefinition.GAME_COUNT_DOWN);
  }

  public override void exit()
  {
    GameTime.timeScale = 1.0f;

    // Close count down popup
    GameHud _hud = m_viewController.getView<GameHud>(ViewDefinition.GAME_HUD);
    _hud.DoUnpauseAction();
    m_viewController.close(ViewDefinition.GAME_COUNT_DOWN);
  }
}
