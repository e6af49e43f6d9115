/// <summary>
/// Holds invincibility for the damaged animation's length, then the king fades away to his next
/// attack.
/// </summary>
public class PhantomKingDamagedState : PhantomKingBossState
{
    private float m_timeUntilFinished;
    private float m_timer;

    public PhantomKingDamagedState(BossEntity p_boss) : base(p_boss)
    {
    }

    public override void enter()
    {
        m_king.setInvincible(true);
        m_king.animator.Play("damaged");

        m_timer = 0f;
        m_timeUntilFinished = m_king.animator.GetCurrentAnimationLength();
    }

    public override void update(float p_delta)
    {
        m_timer += p_delta;
        if (m_timer >= m_timeUntilFinished)
        {
            m_king.changeState(PhantomKing.State.FADE_IN_AND_OUT);
        }
    }
}
