/// <summary>
/// When the spirit is hit, turns off its damager and hit box, plays the damaged animation, then
/// returns to wisp form.
/// </summary>
public class FireSpiritDamageState : FireSpiritBossState
{
    public FireSpiritDamageState(BossEntity p_boss) : base(p_boss)
    {
    }

    public override void enter()
    {
        m_fireSpirit.damager.active = false;
        m_fireSpirit.hitBox.active = false;
        m_fireSpirit.animator.PlayWithCallBack("damaged", () =>
        {
            m_fireSpirit.changeState(FireGhost.State.CHANGE_TO_WISP_FORM);
        });
    }
}
