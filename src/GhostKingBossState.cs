/*
 * Base class for Ghost King states; it casts the boss to GhostKing once, so subclasses can use
 * m_ghostKing directly.
 */
using UnityEngine;

public class GhostKingBossState : BossState
{
    protected GhostKing m_ghostKing;

    public GhostKingBossState(BossEntity p_boss) : base(p_boss)
    {
        m_ghostKing = (GhostKing)m_boss;
    }
}
