/// <summary>
/// Plays the damage sound, makes the boss invincible, detonates its bombs, then moves to the vine
/// attack once "damaged" finishes.
/// </summary>
public class JackOMageDamagedState : JackOMageBossState {

  public JackOMageDamagedState(BossEntity p_boss) : base(p_boss) {

  }

  public override void enter() {
    AudioController.Play("JackDamage");
    m_jack.setInvincible(true);
    m_jack.explodeBombs();
    m_jack.animator.PlayWithCallBack("damaged", onDamageComplete);
  }

  private void onDamageComplete() {
    m_jack.changeState(JackOMage.State.VINE_ATTACK);
  }
}
