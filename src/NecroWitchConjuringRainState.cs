/*
 * Runs the skull-rain attack. enter picks the formation count and speed by health band, spawns a
 * NecroWitchRainSkullsAttack and starts it, and fades in an overlay tint. update polls the
 * attack's raining flag; once it clears, it destroys the attack, fades the tint out and hands over
 * to VULNERABLE. Pause and unpause are forwarded to the attack.
 */
using UnityEngine;

public class NecroWitchConjuringRainState : NecroWitchState {
  public int m_formationCount;
  public float m_formationSpeed;
  private NecroWitchRainSkullsAttack m_skullsAttack;

  public int[] m_formationCounts = { 1, 2, 4 };
  public float[] m_formationSpeeds = { 2, 2.5f, 3f };

  public NecroWitchConjuringRainState(BossEntity p_boss) : base(p_boss) {

  }

  public override void enter() {
    // Below 25% health uses index 2, below 50% index 1, otherwise index 0; for example, 40 of 100
    // health gives 2 formations at speed 2.5.
    if (m_witch.health.currentHealth < m_witch.health.maxHealth * 0.25f) {
      m_formationCount = m_formationCounts[2];
      m_formationSpeed = m_formationSpeeds[2];
    } else if (m_witch.health.currentHealth < m_witch.health.maxHealth * 0.50f) {
      m_formationCount = m_formationCounts[1];
      m_formationSpeed = m_formationSpeeds[1];
    } else {
      m_formationCount = m_formationCounts[0];
      m_formationSpeed = m_formationSpeeds[0];
    }

    m_skullsAttack = m_gameController.currentRoom.spawnUsingPrefabName<NecroWitchRainSkullsAttack>("NecroWitchRainSkullsAttack", false);
    m_skullsAttack.startRaining(m_formationCount, m_formationSpeed);
    m_witch.animator.Play("control-loop-invincible");
    m_effectsController.BlendModeFadeUnderlay(ColorUtils.ToColor("#D741FFFF"), BlendModes.BlendMode.Overlay, 0.0f, 1.0f, 2.0f);
    AudioController.Play("NecroWitch-Laugh");
  }

  public override void update(float p_delta) {
    if (!m_skullsAttack.raining) {
      m_skullsAttack.destroy();
      m_effectsController.BlendModeFadeUnderlay(ColorUtils.ToColor("#D741FFFF"), BlendModes.BlendMode.Overlay, 1.0f, 0.0f, 2.0f);
      m_witch.changeState(NecroWitch.State.VULNERABLE);
    }
  }

  public override void OnPause() {
    if (m_skullsAttack) {
      m_skullsAttack.OnPause();
    }
  }

  public override void OnUnPause() {
    if (m_skullsAttack) {
      m_skullsAttack.OnUnPause();
    }
  }
}
