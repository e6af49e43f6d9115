/*
 * Holds the witch in an invincible control loop while conjured entities remain. When
 * m_conjuredEntities empties it goes VULNERABLE; otherwise it teleports out after 10 s.
 */
using UnityEngine;

public class NecroWitchControllingUndeadState : NecroWitchState {
  private float m_controlTime;
  private float m_controlTimer;

  public NecroWitchControllingUndeadState(BossEntity p_boss) : base(p_boss) {
  }

  public override void enter() {
    m_witch.damager.active = false;
    m_controlTime = 10.0f;
    m_controlTimer = 0.0f;
    m_witch.damager.active = false;
    m_witch.animator.Play("control-loop-invincible");
  }

  public override void update(float p_delta) {
    // The empty check runs first each frame, so clearing the entities takes priority over the
    // timeout.
    if (m_witch.m_conjuredEntities.Count <= 0) {
      m_witch.changeState(NecroWitch.State.VULNERABLE);
    } else {
      m_controlTimer += p_delta;
      if (m_controlTimer >= m_controlTime) {
        m_controlTimer = 0.0f;
        m_witch.changeState(NecroWitch.State.TELEPORT_OUT);
      }
    }
  }
}
