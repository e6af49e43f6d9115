using System;
using System.Collections;
using System.Collections.Generic;

using DG.Tweening;
using UnityEngine;

using GameDataEditor;


//---------------------------------------------------------------------------//
// Create/Load room and player. Play intro before starting game
//---------------------------------------------------------------------------//
public class GameEnterRoomState : CnCState
{
  /// <summary>
  /// Total seconds from the door opening to handing control to the next state, split around the
  /// door close.
  /// </summary>
  public const float ENTER_ROOM_DELAY = 2.0f;

  /// <summary>
  /// Kept so the ghosts can be faded out when the tutorial starts.
  /// </summary>
  private List<Ghost> m_tutorialGhosts;

  //---------------------------------------------------------------------------//
  // Lifecycle
  //---------------------------------------------------------------------------//
  public GameEnterRoomState() { }

  public override void enter()
  {
    // Garbage clean up
    System.GC.Collect();
    Resources.UnloadUnusedAssets();

    // Turn off all screen effects
    m_effectsController.StopAllScreenEffects();

    // Animate entering the room
    m_controller.StartCoroutine(enterRoomAnimation());

    // Reset time modifications
    m_timeController.OnRoomStart();
  }

  //---------------------------------------------------------------------------//
  // Animations
  //---------------------------------------------------------------------------//
  private void spawnTutorialGhosts(Vector2 p_point)
  {
    // Three ghosts on the UI sorting layer: one above the point, one on each side 0.25 up, the
    // left one mirrored.
    m_tutorialGhosts = new List<Ghost>();

    Ghost _ghost = m_gameController.currentRoom.spawnEntity<Ghost>("ghost", true);
    _ghost.position = new Vector2(p_point.x, p_point.y + 1.0f);
    _ghost.m_stayInPlace = true;
    _ghost.spriteRenderer.sortingLayerName = "UI";
    m_tutorialGhosts.Add(_ghost);

    _ghost = m_gameController.currentRoom.spawnEntity<Ghost>("ghost", true);
    _ghost.position = new Vector2(p_point.x + 1.0f, p_point.y + 0.25f);
    _ghost.m_stayInPlace = true;
    _ghost.spriteRenderer.sortingLayerName = "UI";
    m_tutorialGhosts.Add(_ghost);

    _ghost = m_gameController.currentRoom.spawnEntity<Ghost>("ghost", true);
    _ghost.position = new Vector2(p_point.x - 1.0f, p_point.y + 0.25f);
    _ghost.m_stayInPlace = true;
    _ghost.scaleX = -1.0f;
    _ghost.spriteRenderer.sortingLayerName = "UI";
    m_tutorialGhosts.Add(_ghost);
  }

  private IEnumerator enterRoomAnimation()
  {
    // Get controllers
    m_gameController = m_controller.getController<GameController>();
    m_effectsController = m_controller.getController<EffectsController>();

    // Create
    Room _room = m_gameController.createRoom();
    // Room and player are created before the door so the effects and transition below have
    // targets.
    Player _player = m_gameController.createPlayer();
    Transform _entrance = m_gameController.createEntranceDoor();

    // Get room data
    GDERoomData _currentRoom = new GDERoomData(m_gameController.gameState.currentRoom);

    // Get animator
    SpriteAnimation _entranceAnimator = _entrance.GetComponentInChildren<SpriteAnimation>();

    // Open door
    if (_entranceAnimator)
    {
      AudioController.Play("Door-Open");
      _entranceAnimator.Play("open");
    }

    // Set room on effects controller
    m_effectsController.setRoom(_room);

    // Transition in room
    m_transitionController.openCircleInRadius((Vector2)_player.m_pivot.position, 0.3f, 100.0f);

    // Make sure player is looking to the right
    _player.facingDireciton = 1;

    // Cancel invincibility in case player takes damage while entering
    _player.cancelInvincibility();

    // Idle
    _player.hideFlashlight();
    _player.animator.PlayWithCallBack("enter-room", () =>
    {
      // Before the charm tutorial is done the player is left in the scared pose instead of idle.
      if (!m_dataController.playerData.tutorialData.tutorialCharmFinished)
      {
        _player.animator.Play("boss-scared");
      }
      else
      {
        _player.animator.Play("idle");
      }
      _player.showFlashlight();
    });

    // Add then hide game hud in case we are playing tutorial
    GameHud _gameHud = m_viewController.open<GameHud>(ViewDefinition.GAME_HUD);
    _gameHud.OnEnterRoom();

    // Tutorial Stuff
    if (!m_dataController.playerData.tutorialData.tutorialGameplayFinished)
    {
      // Tutorial ghosts
      spawnTutorialGhosts(_player.position);

      Bunber _bunber = _room.spawnUsingPrefabName<Bunber>("Bunber", true);
      _bunber.position = new Vector2(1.5f, _room.getFloorYPos(2));
      _bunber.scaleX = 1.0f;
      _bunber.animator.Play("idle");

      // During the tutorial the HUD exists but stays invisible and ignores input.
      _gameHud.alpha = 0.0f;
      _gameHud.interactable = false;
    }

    // Called after the tutorial entities are placed so they are present when the room wakes.
    _room.OnAwake();

    yield return new WaitForSeconds(ENTER_ROOM_DELAY);

    // Got get ready scurry
    yield return m_gameController.StartCoroutine(_player.playAnimationsBeforeRoomStarts());

    // Play closing animation
    float _closeAnimationTime = 0.48f;
    if (_entranceAnimator)
    {
      _entranceAnimator.Play("close");
    }

    // Transition to gameplay
    m_transitionController.openNoReset((Vector2)_player.m_pivot.position, 0.5f, Ease.InOutQuad);

    // Set player state
    _player.OnEnterRoom();
    // If tutorial - make sure the player looks shocked
    if (!m_dataController.playerData.tutorialData.tutorialGameplayFinished)
    {
      // Forced so that OnEnterRoom and later updates do not replace the scared pose.
      _player.forceAnimation = true;
      _player.animator.Play("boss-scared");
    }

    yield return new WaitForSeconds(_closeAnimationTime);

    // Fade out door
    if (_entranceAnimator)
    {
      SpriteRenderer _sr = _entranceAnimator.GetComponent<SpriteRenderer>();

      // Remove after closing
      _sr.DOFade(0.0f, 1.0f).OnComplete(delegate
       {
         // The door object is destroyed only after its 1 s fade completes.
         UnityEngine.Object.Destroy(_entrance.gameObject);
       });
    }

    // Remaining delay: 2.0 - 0.48 = 1.52 s, so the door close and this wait together take
    // ENTER_ROOM_DELAY.
    yield return new WaitForSeconds(ENTER_ROOM_DELAY - _closeAnimationTime);

    _player.OnGameStart();

    // Next state
    if (m_dataController.playerData.tutorialData.tutorialGameplayFinished)
    {
      // OnStart is called only outside the tutorial; the tutorial state starts the room itself.
      _room.OnStart();
      m_stateController.changeState(StateDefinition.GAME_UPDATE);
    }
    else
    {
      // Make sure player is no longer forced into state
      _player.forceAnimation = false;

      // Fade out ghosts
      for (int _i = 0; _i < m_tutorialGhosts.Count; ++_i)
      {
        m_tutorialGhosts[_i].fadeOutAndDestroy();
      }

      m_stateController.changeState(StateDefinition.TUTORIAL_GAMEPLAY);
    }
  }
}
