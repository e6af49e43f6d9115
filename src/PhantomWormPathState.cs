/// <summary>
/// The worm's attack: it crawls through the room on one random path after another, its body parts
/// open to the flashlight. It shoots at the path's shoot points and lays poison at the room's edges
/// by itself.
/// </summary>
public class PhantomWormPathState : PhantomWormBossState
{
    public PhantomWormPathState(BossEntity p_boss) : base(p_boss)
    {
    }

    /// <summary>
    /// Back from DAMAGED the worm carries on along the path it was on.
    /// </summary>
    public override void enter()
    {
        m_worm.setInvincible(false);
        m_worm.setDamager(true);

        if (pathFinished())
        {
            m_worm.playRandomPath();
        }
    }

    public override void update(float p_delta)
    {
        // A path ends with the whole worm out of the room, so the next one starts out of sight.
        if (pathFinished())
        {
            m_worm.playRandomPath();
        }
    }
}
