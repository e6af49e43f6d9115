/*
 * Base class for Jack-O-Mage states; it uses "as", so m_jack is null if the boss is not a
 * JackOMage.
 */
using UnityEngine;

public class JackOMageBossState : BossState {

    public JackOMage m_jack;

    public JackOMageBossState(BossEntity p_boss) : base(p_boss)
    {
        m_jack = m_boss as JackOMage;
    }
}
