/*
 * Runs the end-of-run screen: entering opens the game-complete view and subscribes to its
 * double-souls, exit and share events. Double souls plays a rewarded ad if one is ready, or grants
 * the reward at once if not. Granting hides the button, flags the screen, closes the popup, counts
 * the ad and saves. Exit credits the run's collected souls and ectoplasm, counts the run and
 * saves. A coroutine then closes over the exit button, unloads the Game scene and switches to
 * flashlight select. Share downloads an image through the share controller, scales it and passes
 * it to the platform share sheet.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using EasyMobile;

using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class GameCompleteState : CnCState
{
  // Internal
  private GameCompleteScreen m_continueScreen;

  //---------------------------------------------------------------------------//
  // Lifecycle
  //---------------------------------------------------------------------------//
  public GameCompleteState() { }

  public override void enter()
  {
    // The opened screen is kept so that addListeners and every handler can reach it, so it must be
    // assigned before addListeners runs.
    m_continueScreen = m_viewController.open<GameCompleteScreen>(ViewDefinition.GAME_COMPLETE);
    addListeners();
  }

  public override void exit()
  {
    base.exit();
  }

  private void addListeners()
  {
    m_continueScreen.doubleSouls += OnDoubleSoulsButton;
    m_continueScreen.exit += OnExitButton;
    m_continueScreen.share += OnShareButton;
  }

  private void removeListeners()
  {
    m_continueScreen.doubleSouls -= OnDoubleSoulsButton;
    m_continueScreen.exit -= OnExitButton;
    m_continueScreen.share -= OnShareButton;
  }

  //---------------------------------------------------------------------------//
  // Buttons
  //---------------------------------------------------------------------------//
  public void OnShareButton()
  {
    m_gameController.StartCoroutine(createShareImage());
  }

  public void OnDoubleSoulsButton()
  {
    if (Advertising.IsRewardedAdReady())
    {
      // Both handlers stay subscribed until one of them runs, and each one unsubscribes both, so
      // only the first outcome is acted on. They are removed first, so a second tap before the
      // ad shows still leaves one of each.
      Advertising.RewardedAdCompleted -= doubleSoulsSuccess;
      Advertising.RewardedAdSkipped -= doubleSoulsFailure;
      Advertising.RewardedAdCompleted += doubleSoulsSuccess;
      Advertising.RewardedAdSkipped += doubleSoulsFailure;
      Advertising.ShowRewardedAd();
    }
    else
    {
      // With no ad ready the reward is still granted, passing no network and a null location,
      // which the success handler never reads.
      doubleSoulsSuccess(RewardedAdNetwork.None, null);
    }
  }

  private void doubleSoulsSuccess(RewardedAdNetwork p_rewardedAdNetwork, AdLocation p_adLocation)
  {
    Advertising.RewardedAdCompleted -= doubleSoulsSuccess;
    Advertising.RewardedAdSkipped -= doubleSoulsFailure;
    m_continueScreen.m_doubleSoulsButton.gameObject.SetActive(false);

    m_continueScreen.soulsDoubled = true;

    m_continueScreen.m_doubleSoulsPopup.close();
    m_dataController.playerData.totalDoubleSoulsAdsWatched++;
    m_dataController.save();
  }

  /// <summary>
  /// Skipping only closes the popup; the button stays active, so the player can try again.
  /// </summary>
  private void doubleSoulsFailure(RewardedAdNetwork p_rewardedAdNetwork, AdLocation p_adLocation)
  {
    m_continueScreen.m_doubleSoulsPopup.close();
    Advertising.RewardedAdCompleted -= doubleSoulsSuccess;
    Advertising.RewardedAdSkipped -= doubleSoulsFailure;
  }

  public void OnExitButton()
  {
    GameState _state = m_gameController.gameState;
    // Add souls and ectoplasm
    m_economyController.giveSoulCurrency(_state.totalSoulsCollected, "gameplay");
    m_economyController.giveEcoplasmCurrency(_state.totalEctoplasmCollected, "gameplay");

    // Add stats
    m_dataController.playerData.totalRunsCompleted += 1;
    // Saving happens before the transition coroutine starts, so the new totals and run count are
    // written before the scene unloads.
    m_dataController.save();


    // Start go to flashlight select
    m_gameController.StartCoroutine(transitionToFlashlightScreen());
  }

  private IEnumerator createShareImage()
  {
    m_continueScreen.showOverlay("CREATING SHARE IMAGE...");

    int _room = 6;

    // The download coroutine runs to completion first; its result is read from the share
    // controller's m_shareTexture field, not returned.
    yield return m_shareController.StartCoroutine(m_shareController.downloadShareAndApplyImage(_room));
    Texture2D _shareImage = m_shareController.m_shareTexture;

    // Point filtering triples each side with hard pixel edges, e.g. 200x100 becomes 600x300.
    TextureScale.Point(_shareImage, _shareImage.width * 3, _shareImage.height * 3);

    // Share
    Sharing.ShareTexture2D(_shareImage, "cnc-screen-share", "Playing Candies ’n Curses 🍭✌️ #candiesncurses @valrovelstudios", "");

    // One frame passes before the texture is dropped and the overlay hidden.
    yield return new WaitForEndOfFrame();

    m_shareController.m_shareTexture = null;
    m_continueScreen.hideOverlay();
  }

  private IEnumerator transitionToFlashlightScreen()
  {
    // Disable circle mask
    m_continueScreen.m_circleMask.SetActive(false);
    m_continueScreen.m_lightMask.SetActive(false);

    m_transitionController.setCanvasOrder(1000);
    // The close animation centres on the exit button and lasts 0.5 s, matching the wait that
    // follows.
    m_transitionController.animateCloseOnUIElement((Vector2)m_continueScreen.m_exitButton.getRect().position, 0.5f, 0.0f);
    yield return new WaitForSeconds(0.5f);

    // Unload game scene
    Scene _gameScene = SceneManager.GetSceneByName("Game");
    // UnloadSceneAsync is only called when the Game scene is actually loaded.
    if (_gameScene.isLoaded)
    {
      // Yielding the unload operation holds the transition closed until the scene is gone.
      yield return SceneManager.UnloadSceneAsync(_gameScene);
    }

    // Transition in 
    m_transitionController.open(Vector2.zero, 0.5f);

    // Close all unnecessary popups
    m_viewController.close(ViewDefinition.GAME_HUD);
    // Both views close while the transition still covers the screen.
    m_viewController.close(ViewDefinition.GAME_COMPLETE);

    // Change State
    m_stateController.changeState(StateDefinition.FLASHLIGHT_SELECT);

    // Do a garbage cleanup
    Resources.UnloadUnusedAssets();
    // Runs after the state change, once the game scene's assets are no longer referenced.
    GC.Collect();
  }
}
