/// <summary>
/// Plays the damage sound and "damaged" animation with the witch invincible, times the clip's
/// length, then reactivates the damager and teleports out.
/// </summary>
public class NecroWitchDamagedState : NecroWitchState {
  private float m_timeUntilFinished;
  private float m_timer;

  public NecroWitchDamagedState(BossEntity p_boss) : base(p_boss) {
  }

  public override void enter() {
    AudioController.Play("NecroWitch-Damage");
    m_witch.setInvincible(true);
    m_witch.animator.Play("damaged");

    m_timer = 0.0f;
    // Read right after Play so the timer matches the clip just started.
    m_timeUntilFinished = m_witch.animator.GetCurrentAnimationLength();
  }

  public override void update(float p_delta) {
    m_timer += p_delta;
    if (m_timer >= m_timeUntilFinished) {
      m_witch.damager.active = true;
      m_witch.changeState(NecroWitch.State.TELEPORT_OUT);
    }
  }
}
