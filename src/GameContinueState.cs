using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using EasyMobile;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

/// <summary>
/// Death sequence: waits for the player to land, then either revives at once (reviveOnDeath) or
/// shows the continue screen with revive, double souls, share and exit.
/// </summary>
public class GameContinueState : CnCState
{
  // Flag
  bool m_exiting = false;

  // References
  public EffectsController m_effects;
  public ContinueScreen m_continueScreen;

  //---------------------------------------------------------------------------//
  // Lifecycle
  //---------------------------------------------------------------------------//
  public override void enter()
  {
    // Consent is granted on every entry before any rewarded ad can be requested from this screen.
    Advertising.GrantDataPrivacyConsent();

    // Reset here because the same state object is entered again on each death.
    m_exiting = false;

    // Get controllers
    m_gameController = m_controller.getController<GameController>();
    m_effects = m_controller.getController<EffectsController>();
    m_effects.StopAllScreenEffects();

    m_gameController.StartCoroutine(intro());
  }

  public override void update(float p_delta)
  {
    // The screen opens only late in intro(), so update has nothing to watch until then.
    if (m_continueScreen == null)
    {
      return;
    }

    // Screen has closed - time to exit state
    if ((m_continueScreen.m_currentState == ContinueScreen.State.FINISHED) && !m_exiting)
    {
      // Set before starting outro so the FINISHED check cannot start it twice on later frames.
      m_exiting = true;
      m_gameController.StartCoroutine(outro());
    }
  }

  public override void exit()
  {
    base.exit();
  }

  //---------------------------------------------------------------------------//
  // Intro/Outro
  //---------------------------------------------------------------------------//
  private IEnumerator intro()
  {
    Player _player = m_gameController.player;

    // Wait until ground hit
    while (!_player.character.Grounded)
    {
      // Polls once per frame; if the player never lands, this coroutine never proceeds.
      yield return new WaitForEndOfFrame();
    }

    // Ground hit wait another frame to make sure the ground colliders are registered
    yield return new WaitForEndOfFrame();

    // Stop the character
    _player.setToMidGround();

    // If player is revived on death then just pop
    NormalRoom _room = m_gameController.currentRoom as NormalRoom;
    // With reviveOnDeath the entities are left for the revive path instead of faded out.
    if (_room && !m_gameController.gameState.reviveOnDeath)
    {
      _room.fadeAllSpawnedEntities();
    }

    // Wait for death animation to finish
    // The total death animation time is played. Notice the time left would be random
    yield return new WaitForSeconds(_player.animator.GetCurrentAnimationLength());

    // If player is revived on death its time to exit
    if (m_gameController.gameState.reviveOnDeath)
    {
      // Runs outro directly and ends here, so the continue screen is never opened and
      // m_continueScreen stays null.
      yield return m_gameController.StartCoroutine(outro());
      yield break;
    }

    // Close the black overlay
    m_effects.CloseBlackCircleInRadius((Vector2)_player.m_deathPosition.position, 1.0f, 48.0f);
    // 1.0 s close plus 0.5 s extra pause before the final close below.
    yield return new WaitForSeconds(1.5f);

    m_effects.CloseBlackCircleNoReset((Vector2)_player.m_deathPosition.position, 0.5f, Ease.InOutQuad);

    // Wait for black overlay to close
    yield return new WaitForSeconds(0.5f);

    // Move player back to the top
    _player.setToDefaultLayer();

    // Remove blendmode
    m_effects.RemoveBlendMode();

    // Open continue screen
    m_continueScreen = m_viewController.open<ContinueScreen>(ViewDefinition.CONTINUE);

    // Is player revived using ads
    if (m_gameController.gameState.playerRevivedUsingAds)
    {
      // A second ad revive in the same run is not offered once playerRevivedUsingAds is set.
      m_continueScreen.m_reviveWithRewardedAdsButton.gameObject.SetActive(false);
    }

    // Add listeners to the screen
    addListeners();

    // Wait for a bit to oepn the black overlay so player has time to hide
    yield return new WaitForSeconds(0.25f);

    // Open the black overlay - start game
    m_effects.DisableBlackOverlay();

    // Move player back to default layer
    _player.setToDefaultLayer();
  }

  private IEnumerator outro()
  {
    // Null when arriving straight from intro through reviveOnDeath; then the blend-mode fade
    // stands in for the screen closing.
    if (m_continueScreen)
    {
      // Open the black overlay when the screen pops up so there is a little delay before starting the game
      m_transitionController.setupOverlay();

      // Remove listeners
      removeListeners();

      // Close the screen
      m_viewController.close(ViewDefinition.CONTINUE);
    }
    else
    {
      // Used to transition back using the blank overlay
      m_effectsController.BlendModeFade(ColorUtils.ToColor("#3c2f88"), BlendModes.BlendMode.Exclusion, 1.0f, 0.0f, 1);
    }

    // Revive Player
    Player _player = m_gameController.player;
    _player.setToForeground();
    _player.revive();

    // Wait for revive animation. This animation is longer than the play before revive animation
    float _animLength = 4.23f;
    // Fixed wait covering the revive animation; update this if that animation's length changes.
    yield return new WaitForSeconds(_animLength);

    // Open the black circle
    if (!m_gameController.gameState.reviveOnDeath)
    {
      // Only the screen path closed the black circle, so only that path needs to reopen it.
      m_transitionController.open((Vector2)_player.m_pivot.position, 1.0f);
      yield return new WaitForSeconds(1.0f);
    }

    // Cleared after it was read above so the next death shows the continue screen again.
    m_gameController.gameState.reviveOnDeath = false;

    // Make sure the black overlay is not blocking the view
    m_effects.DisableBlackOverlay();

    // Move player to default layer
    _player.setToDefaultLayer();

    // Room revive effect - destroy dead entities etc. Revive them if necessary
    m_gameController.currentRoom.OnPlayerRevived();

    // Resume game
    m_stateController.changeState(StateDefinition.GAME_UPDATE);
  }

  //---------------------------------------------------------------------------//
  // Listeners
  //---------------------------------------------------------------------------//
  private void addListeners()
  {
    m_continueScreen.reviveWithRewardedAd += OnReviveWithRewardedAdsButton;
    m_continueScreen.doubleSouls += OnDoubleSoulsButton;
    m_continueScreen.moreGames += OnMoreGamesButton;
    m_continueScreen.leaderboard += OnLeaderBoardButton;
    m_continueScreen.achievements += OnAchivementsButton;
    m_continueScreen.exit += OnExitButton;
    m_continueScreen.share += OnShareButton;
  }

  private void removeListeners()
  {
    // Guards the reviveOnDeath path, where the screen was never opened.
    if (!m_continueScreen)
    {
      return;
    }

    m_continueScreen.reviveWithRewardedAd -= OnReviveWithRewardedAdsButton;
    m_continueScreen.doubleSouls -= OnDoubleSoulsButton;
    m_continueScreen.moreGames -= OnMoreGamesButton;
    m_continueScreen.leaderboard -= OnLeaderBoardButton;
    m_continueScreen.achievements -= OnAchivementsButton;
    m_continueScreen.exit -= OnExitButton;
    m_continueScreen.share -= OnShareButton;
  }

  //---------------------------------------------------------------------------//
  // Buttons
  //---------------------------------------------------------------------------//
  public void revive()
  {
    // Destroy spawned contents of the room
    NormalRoom _room = m_gameController.currentRoom as NormalRoom;
    // Assumes the current room is a NormalRoom; any other room type yields null here.
    _room.destroyAllSpawnedEntities();

    // Remove Blendmodes
    m_effects.RemoveBlendMode();

    // Revive
    m_continueScreen.revive();
  }

  public void OnReviveWithRewardedAdsButton()
  {
    // Ads have been removed - revive player
    if (m_dataController.playerData.adsRemoved)
    {
      revive();
    }
    // Ads ready - proceed to showing ads
    else if (Advertising.IsRewardedAdReady())
    {
      // Removed first, so a second tap before the ad shows still leaves one handler of each.
      Advertising.RewardedAdCompleted -= revivedWithRewardedAdComplete;
      Advertising.RewardedAdSkipped -= revivedWithRewardedAdFailed;
      Advertising.RewardedAdCompleted += revivedWithRewardedAdComplete;
      Advertising.RewardedAdSkipped += revivedWithRewardedAdFailed;
      Advertising.ShowRewardedAd();
    }
    // Something went wrong revive player
    else
    {
      revive();
    }

    // Set on every path, including adsRemoved and no ad ready, so the ad revive button is hidden
    // on the next death.
    m_gameController.gameState.playerRevivedUsingAds = true;
  }

  /// <summary>
  /// Stats are changed but not saved here; the save happens on exit.
  /// </summary>
  private void revivedWithRewardedAdComplete(RewardedAdNetwork p_rewardedAdNetwork, AdPlacement p_adLocation)
  {
    // Remove listeners
    Advertising.RewardedAdCompleted -= revivedWithRewardedAdComplete;
    Advertising.RewardedAdSkipped -= revivedWithRewardedAdFailed;

    // Add stats
    m_dataController.playerData.totalReviveAdsWatched++;

    // Revive
    revive();
  }

  /// <summary>
  /// A skipped ad gives no revive and cancels the continue screen instead.
  /// </summary>
  private void revivedWithRewardedAdFailed(RewardedAdNetwork p_rewardedAdNetwork, AdPlacement p_adLocation)
  {
    // Remove Listeners
    Advertising.RewardedAdCompleted -= revivedWithRewardedAdComplete;
    Advertising.RewardedAdSkipped -= revivedWithRewardedAdFailed;

    // Cancel screen
    m_continueScreen.OnSkipContinueButton();
  }

  public void OnDoubleSoulsButton()
  {
    if (Advertising.IsRewardedAdReady())
    {
      Advertising.RewardedAdCompleted -= doubleSoulsSuccess;
      Advertising.RewardedAdSkipped -= doubleSoulsFailure;
      Advertising.RewardedAdCompleted += doubleSoulsSuccess;
      Advertising.RewardedAdSkipped += doubleSoulsFailure;
      Advertising.ShowRewardedAd();
    }
    else
    {
      // With no ad ready the doubling is still granted.
      doubleSoulsSuccess(RewardedAdNetwork.None, null);
    }
  }

  private void doubleSoulsSuccess(RewardedAdNetwork p_rewardedAdNetwork, AdPlacement p_adLocation)
  {
    Advertising.RewardedAdCompleted -= doubleSoulsSuccess;
    Advertising.RewardedAdSkipped -= doubleSoulsFailure;
    m_continueScreen.m_doubleSoulsButton.gameObject.SetActive(false);

    // Unlike the game complete screen, this stat is not saved here, only on exit.
    m_continueScreen.m_soulsDoubled = true;

    m_continueScreen.m_doubleSoulsPopup.close();

    // Add Stat
    m_dataController.playerData.totalDoubleSoulsAdsWatched++;
  }

  private void doubleSoulsFailure(RewardedAdNetwork p_rewardedAdNetwork, AdPlacement p_adLocation)
  {
    m_continueScreen.m_doubleSoulsPopup.close();
    Advertising.RewardedAdCompleted -= doubleSoulsSuccess;
    Advertising.RewardedAdSkipped -= doubleSoulsFailure;
  }

  public void OnMoreGamesButton()
  {
    if (Application.platform == RuntimePlatform.Android)
    {
      Application.OpenURL("https://play.google.com/store/apps/developer?id=Ralnozo");
    }
    else
    {
      Application.OpenURL("https://itunes.apple.com/developer/ralnozo/id568079484");
    }
  }

  public void OnLeaderBoardButton()
  {
    GameServices.ShowLeaderboardUI();
  }

  public void OnAchivementsButton()
  {
    GameServices.ShowAchievementsUI();
  }

  public void OnShareButton()
  {
    m_gameController.StartCoroutine(createShareImage());
  }

  private IEnumerator createShareImage()
  {
    m_continueScreen.showOverlay("CREATING SHARE IMAGE...");

    // Defaults to 0 when the current room matches none of the keys below.
    int _room = 0;
    if (m_gameController.gameState.currentRoom == GameDataEditor.GDEItemKeys.Room_HauntedRoom)
    {
      _room = 0;
    }
    else if (m_gameController.gameState.currentRoom == GameDataEditor.GDEItemKeys.Room_HellRoom)
    {
      _room = 1;
    }
    else if (m_gameController.gameState.currentRoom == GameDataEditor.GDEItemKeys.Room_UndeadRoom)
    {
      _room = 2;
    }
    else if (m_gameController.gameState.currentRoom == GameDataEditor.GDEItemKeys.Room_GooeyRoom)
    {
      _room = 3;
    }
    else if (m_gameController.gameState.currentRoom == GameDataEditor.GDEItemKeys.Room_PumpkinRoom)
    {
      _room = 4;
    }
    else if (m_gameController.gameState.currentRoom == GameDataEditor.GDEItemKeys.Room_EvilRoom)
    {
      _room = 5;
    }

    // Waits for the download so the texture is ready before reading it.
    yield return m_shareController.StartCoroutine(m_shareController.downloadShareAndApplyImage(_room));
    Texture2D _shareImage = m_shareController.m_shareTexture;

    // Threefold nearest-neighbour upscale, e.g. 200x120 to 600x360.
    TextureScale.Point(_shareImage, _shareImage.width * 3, _shareImage.height * 3);

    // Share
    Sharing.ShareTexture2D(_shareImage, "cnc-screen-share", "Playing Candies ’n Curses 🍭✌️ #candiesncurses @valrovelstudios", "");

    // One frame for the share call before releasing the texture reference.
    yield return new WaitForEndOfFrame();

    m_shareController.m_shareTexture = null;
    m_continueScreen.hideOverlay();
  }

  public void OnExitButton()
  {
    GameState _state = m_gameController.gameState;
    // Add souls and ectoplasm
    m_economyController.giveSoulCurrency(_state.totalSoulsCollected, "gameplay");
    // Currency is granted before the transition starts; the save comes after the coroutine is
    // started.
    m_economyController.giveEcoplasmCurrency(_state.totalEctoplasmCollected, "gameplay");

    // Add stat
    m_dataController.playerData.totalRunsCompleted += 1;

    // Start going to flashlight select
    m_gameController.StartCoroutine(transitionToFlashlightScreen());

    // Save
    m_dataController.save();
  }

  private IEnumerator transitionToFlashlightScreen()
  {
    // Disable circle mask
    m_continueScreen.m_circleMask.gameObject.SetActive(false);

    m_transitionController.setCanvasOrder(1000);
    m_transitionController.animateCloseOnUIElement((Vector2)m_continueScreen.m_exitButton.getRect().position, 0.5f, 0.0f);
    // Waits out the 0.5 s close so the unload happens behind the transition.
    yield return new WaitForSeconds(0.5f);

    // Unload game room
    yield return SceneManager.UnloadSceneAsync("Game");

    // Transition in 
    m_transitionController.open(Vector2.zero, 0.5f);

    // Close all unnecessary popups
    m_viewController.close(ViewDefinition.GAME_HUD);
    // Closed after the scene unload, while the transition covers the screen.
    m_viewController.close(ViewDefinition.CONTINUE);

    // Change State
    m_stateController.changeState(StateDefinition.FLASHLIGHT_SELECT);

    // Do a garbage cleanup
    Resources.UnloadUnusedAssets();
    // Run after the unload so the game scene assets can be released.
    GC.Collect();
  }
}
