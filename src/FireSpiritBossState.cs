/// <summary>
/// Exposes the boss as a FireGhost; the cast throws if the boss is anything else.
/// </summary>
public class FireSpiritBossState : BossState
{
    protected FireGhost m_fireSpirit;

    public FireSpiritBossState(BossEntity p_boss) : base(p_boss)
    {
        m_fireSpirit = (FireGhost)m_boss;
    }
}
