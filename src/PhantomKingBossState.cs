/// <summary>
/// Exposes m_boss as PhantomKing; the as cast leaves m_king null otherwise.
/// </summary>
public class PhantomKingBossState : BossState {
  public PhantomKing m_king;

  public PhantomKingBossState(BossEntity p_boss) : base(p_boss) {
    m_king = m_boss as PhantomKing;
  }
}
