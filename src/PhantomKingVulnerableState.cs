/// <summary>
/// After an attack the king drops his aura and can be hit for a while; a hit sends him to DAMAGED,
/// otherwise he puts invincibility back up and fades away.
/// </summary>
public class PhantomKingVulnerableState : PhantomKingBossState
{
    public const float VULNERABLE_TIME = 3f;

    private float m_timer;

    public PhantomKingVulnerableState(BossEntity p_boss) : base(p_boss)
    {
    }

    public override void enter()
    {
        m_timer = VULNERABLE_TIME;

        m_king.setInvincible(false);
        m_king.damager.active = false;
        m_king.m_aura.gameObject.SetActive(false);
        m_king.animator.Play("idle");
    }

    public override void update(float p_delta)
    {
        m_timer -= p_delta;
        if (m_timer <= 0f)
        {
            m_king.setInvincible(true);
            m_king.changeState(PhantomKing.State.FADE_IN_AND_OUT);
        }
    }
}
