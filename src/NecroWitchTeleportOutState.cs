/*
 * Teleports the witch and picks the next attack, alternating on each entry. enter increments
 * conjureCount and plays "spawn-out". The callbacks then move her, play "spawn" and then
 * "spawn-dark-aura", whose frame 7 restores invincibility and aura and whose last frame starts
 * "idle-invincible". update waits that clip's length before going to undead spirits or rain.
 */
using UnityEngine;

public class NecroWitchTeleportOutState : NecroWitchState {

  public int conjureCount;
  public int conjurePhase;

  private bool m_updateSpawnOut;
  private float m_spawnOutTimer;

  public NecroWitchTeleportOutState(BossEntity p_boss) : base(p_boss) {
  }

  public override void enter() {
    base.enter();

    m_updateSpawnOut = false;
    m_spawnOutTimer = 0f;

    conjureCount++;
    // Odd counts give phase 1 (farthest point from the player, then undead spirits); even counts
    // give phase 0 (spawn point 3, then rain). From a count of 0, the first entry gives phase 1.
    conjurePhase = conjureCount % 2;

    m_witch.damager.active = false;
    m_witch.setDarkAuraActive(false);
    AudioController.Play("NecroWitch-Despawn");
    m_witch.animator.PlayWithCallBack("spawn-out", OnTeleportOut);
  }

  private void OnTeleportOut() {
    if (conjurePhase == 1) {
      m_witch.position = m_witch.getFurthestPointFromPlayer(m_witch.position);
    } else {
      m_witch.position = m_witch.getSpawnPoint(3);
    }

    AudioController.Play("NecroWitch-Spawn");
    m_witch.animator.PlayWithCallBack("spawn", OnTeleportIn);
  }

  private void OnTeleportIn() {
    AudioController.Play("NecroWitch-DarkAura");
    m_witch.animator.PlayWithOnKeyFrameEvent("spawn-dark-aura", (int f) => {
      if (f == 7) {
        m_witch.setInvincible(true);
        m_witch.setDarkAuraActive(true);
      }
      if (f == m_witch.animator.GetFrameCount() - 1) {
        OnSpawnDarkAura();
      }
    });
  }

  private void OnSpawnDarkAura() {
    m_witch.animator.Play("idle-invincible");
    m_updateSpawnOut = true;
    m_spawnOutTimer = m_witch.animator.GetCurrentAnimationLength();
  }

  public override void update(float p_delta) {
    // Idle until OnSpawnDarkAura has set the timer.
    if (!m_updateSpawnOut) {
      return;
    }
    m_spawnOutTimer -= p_delta;
    if (m_spawnOutTimer <= 0.0f) {
      if (conjurePhase == 1) {
        m_witch.changeState(NecroWitch.State.CONJURING_UNDEAD_SPIRITS);
      } else {
        m_witch.changeState(NecroWitch.State.CONJURING_RAIN);
      }
    }
  }
}
