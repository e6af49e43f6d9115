/*
 * Base for the witch states; casts the boss once to NecroWitch.
 */
using UnityEngine;

public class NecroWitchState : BossState {

  public NecroWitch m_witch;

  public NecroWitchState(BossEntity p_boss) : base(p_boss) {
    this.m_witch = (NecroWitch)p_boss;
  }
}
