/*
 * Drives a round of two to four vine strikes, after which the boss goes to
 * MOVE_TO_CORNER_AND_WAIT. Each strike parks the boss off-screen, waits DELAY_BEFORE_ATTACK,
 * brings it back on the player's floor on the side opposite the player, and picks a single-floor
 * or multi-floor strike. Keyframe callbacks on "spawn-invincible" and "point" show the multi tell,
 * spawn the vines and either start the next teleport or leave the state. Spawned vines and the
 * delay tween are kept so pause and unpause can freeze and resume them.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class JackOMageVineAttackState : JackOMageBossState {
  private const float DELAY_BEFORE_ATTACK = 1.0f;

  private int m_count;
  private int m_vineAttacks;
  private Vector2 m_spawnLocation;
  private bool m_multi;
  private Tween m_attackDelayCall;
  private List<Vine> m_activeVines;

  public JackOMageVineAttackState(BossEntity p_boss) : base(p_boss) {

  }

  public override void enter() {
    m_count = 0;
    // Random.Range with int arguments excludes the upper bound, so this yields 2, 3 or 4 strikes.
    m_vineAttacks = UnityEngine.Random.Range(2, 5);
    m_jack.setInvincible(true);
    m_activeVines = new List<Vine>();
    // A hidden sprite has nothing to teleport away, so it is shown and the off-screen step runs at
    // once without the "teleport" animation.
    if (!m_jack.spriteRenderer.gameObject.activeSelf) {
      m_jack.spriteRenderer.gameObject.SetActive(true);
      onAfterTeleport();
    } else {
      m_jack.animator.PlayWithCallBack("teleport", onAfterTeleport);
    }
  }

  private void onAfterTeleport() {
    m_jack.position = new Vector2(0, -100);
    m_attackDelayCall = DOVirtual.DelayedCall(DELAY_BEFORE_ATTACK, () => {
      Room room = m_gameController.currentRoom;
      int floor = m_gameController.player.getFloor();
      // Spawns on the side opposite the player: a player at x = 0.8 gives x = -1.5, and a player
      // at x = 0 gives 1.5.
      float x = m_gameController.player.position.x > 0 ? -1.5f : 1.5f;
      float y = room.getFloorYPos(floor);
      m_spawnLocation = new Vector2(x, y);
      m_jack.scaleX = x > 0 ? 1 : -1;
      m_jack.position = new Vector2(x, y);
      int random = UnityEngine.Random.Range(0, 2);
      m_multi = random > 0;
      if (m_multi) {
        AudioController.Play("Jack-SpecialLaugh");
      } else {
        AudioController.Play("Jack-NormalAttack");
      }
      m_jack.animator.PlayWithOnKeyFrameEvent("spawn-invincible", onDurationSpawn);
    }, true);
  }

  private void onDurationSpawn(int f) {
    // Frame 4 of "spawn-invincible" shows the multi tell on the side scaleX points to; frame 19
    // starts "point", which fires the vines.
    if (f == 4 && m_multi) {
      if (m_jack.scaleX > 0) {
        m_jack.m_multiTell.gameObject.SetActive(true);
        m_jack.m_multiTell.Play("spawn");
      } else {
        m_jack.m_multiTellLeft.gameObject.SetActive(true);
        m_jack.m_multiTellLeft.Play("spawn");
      }
    }
    if (f == 19) {
      m_jack.animator.PlayWithOnKeyFrameEvent("point", (int frame) => {
        if (frame == 6) {
          AudioController.Play("JackVine");
          if (m_multi) {
            spawnMultiVine();
          } else {
            spawnVine();
          }
        }
        // Frame 17 ends a strike: either the round is done or the boss teleports for the next one,
        // and a multi tell shown at frame 4 is despawned on the matching side.
        if (frame == 17) {
          m_count++;
          if (m_count >= m_vineAttacks) {
            m_jack.changeState(JackOMage.State.MOVE_TO_CORNER_AND_WAIT);
          } else {
            m_jack.animator.PlayWithCallBack("teleport", onAfterTeleport);
          }
          if (m_multi) {
            if (m_jack.scaleX > 0) {
              m_jack.m_multiTell.PlayWithCallBack("despawn", () => {
                m_jack.m_multiTell.gameObject.SetActive(false);
              });
            } else {
              m_jack.m_multiTellLeft.PlayWithCallBack("despawn", () => {
                m_jack.m_multiTellLeft.gameObject.SetActive(false);
              });
            }
          }
        }
      });
    }
  }

  private void spawnVine() {
    Vine vine = m_gameController.currentRoom.spawnEntity<Vine>(m_jack.m_vineHorzPrefab);
    Room room = m_gameController.currentRoom;
    int floor = m_jack.getFloor();
    // Vines start at the edge on the boss's side (x1) and shoot to the far edge (x): a boss at x =
    // 1.5 gives x1 = 2.5 and x = -2.5.
    float x = m_jack.position.x > 0 ? -2.5f : 2.5f;
    float x1 = m_jack.position.x > 0 ? 2.5f : -2.5f;
    float y = room.getFloorYPos(floor);
    vine.scaleX = x1 > 0 ? 1 : -1;
    vine.position = new Vector2(x1, y);
    vine.m_collider.enabled = false;
    vine.spawnParticles();
    vine.transform.DOMove(new Vector2(x, y), 0.25f).SetEase(Ease.OutBack);
    // Both tweens start together, so the 0.5 s delay holds the vine extended for 0.25 s after its
    // 0.25 s extend, then retracts it and destroys it about 0.75 s after spawning.
    vine.transform.DOMove(new Vector2(x1, y), 0.25f).SetDelay(0.5f).SetEase(Ease.InBack).OnStart(() => {
      AudioController.Play("JackVineRetract");
    }).OnComplete(vine.destroy);
    m_activeVines.Add(vine);
  }

  private void spawnMultiVine() {
    int ignoreSpawnFloor = m_jack.getFloor();
    // Covers floors 0 to 3 except the boss's own, so a boss on floor 1 gets vines on floors 0, 2
    // and 3.
    for (int i = 0; i < 4; i++) {
      if (ignoreSpawnFloor == i) {
        continue;
      }
      Vine vine = m_gameController.currentRoom.spawnEntity<Vine>(m_jack.m_vineHorzPrefab);
      Room room = m_gameController.currentRoom;
      float x = m_jack.position.x > 0 ? -2.5f : 2.5f;
      float x1 = m_jack.position.x > 0 ? 2.5f : -2.5f;
      float y = room.getFloorYPos(i);
      vine.scaleX = x1 > 0 ? 1 : -1;
      vine.position = new Vector2(x1, y);
      vine.m_collider.enabled = false;
      vine.spawnParticles();
      vine.transform.DOMove(new Vector2(x, y), 0.25f).SetEase(Ease.OutBack);
      vine.transform.DOMove(new Vector2(x1, y), 0.25f).SetDelay(0.5f).SetEase(Ease.InBack).OnStart(() => {
        AudioController.Play("JackVineRetract");
      }).OnComplete(vine.destroy);
      m_activeVines.Add(vine);
    }
  }

  /// <summary>
  /// Freezes the pending delay by zeroing its time scale and pauses tweens on each live vine's
  /// transform; OnUnPause reverses both.
  /// </summary>
  public override void OnPause() {
    if (m_attackDelayCall != null && m_attackDelayCall.IsActive()) {
      m_attackDelayCall.timeScale = 0.0f;
    }
    for (int i = 0; i < m_activeVines.Count; i++) {
      if (m_activeVines[i].m_active && m_activeVines[i].transform) {
        DOTween.Pause(m_activeVines[i].transform);
      }
    }
  }

  public override void OnUnPause() {
    if (m_attackDelayCall != null && m_attackDelayCall.IsActive()) {
      m_attackDelayCall.timeScale = 1.0f;
    }
    for (int i = 0; i < m_activeVines.Count; i++) {
      if (m_activeVines[i].m_active && m_activeVines[i].transform) {
        DOTween.Play(m_activeVines[i].transform);
      }
    }
  }

}
