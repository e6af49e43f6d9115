/// <summary>
/// Leaves the witch hittable, with damager and aura off, for the length of the "vulnerable" clip.
/// It then restores damager and invincibility and teleports out.
/// </summary>
public class NecroWitchVulnerableState : NecroWitchState {
  private float m_timeUntilFinished;
  private float m_timer;

  public NecroWitchVulnerableState(BossEntity p_boss) : base(p_boss) {
  }

  public override void enter() {
    m_witch.setInvincible(false);
    m_witch.damager.active = false;
    m_witch.animator.Play("vulnerable");
    m_witch.setDarkAuraActive(false);

    m_timer = 0.0f;
    m_timeUntilFinished = m_witch.animator.GetCurrentAnimationLength();
  }

  public override void update(float p_delta) {
    m_timer += p_delta;
    if (m_timer >= m_timeUntilFinished) {
      m_witch.damager.active = true;
      m_witch.setInvincible(true);
      m_witch.changeState(NecroWitch.State.TELEPORT_OUT);
    }
  }
}
