/// <summary>
/// Base for worm states; m_worm is null if the boss is not a PhantomWorm.
/// </summary>
public class PhantomWormBossState : BossState
{
    public PhantomWorm m_worm;

    public PhantomWormBossState(BossEntity p_boss) : base(p_boss)
    {
        m_worm = m_boss as PhantomWorm;
    }

    /// <summary>
    /// True once every part has come to the end of its path.
    /// </summary>
    protected bool pathFinished()
    {
        for (int i = 0; i < m_worm.m_parts.Count; i++)
        {
            if (!m_worm.m_parts[i].pathFinished)
            {
                return false;
            }
        }
        return true;
    }
}
