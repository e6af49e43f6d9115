/// <summary>
/// A body part has been destroyed: the worm flinches and shields its other parts for a moment, then
/// goes back to its path.
/// </summary>
public class PhantomWormDamagedState : PhantomWormBossState
{
    public const float DAMAGED_DURATION = 1f;

    private float m_timer;

    public PhantomWormDamagedState(BossEntity p_boss) : base(p_boss)
    {
    }

    public override void enter()
    {
        m_timer = DAMAGED_DURATION;

        m_worm.setInvincible(true);
        for (int i = 0; i < m_worm.m_parts.Count; i++)
        {
            m_worm.m_parts[i].punch();
        }
    }

    public override void update(float p_delta)
    {
        m_timer -= p_delta;
        if (m_timer <= 0f)
        {
            m_worm.changeState(PhantomWorm.State.PATH_ATTACK);
        }
    }
}
