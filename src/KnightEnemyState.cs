/// <summary>
/// Base for knight states; m_knight is null unless the enemy is a Knight.
/// </summary>
public class KnightEnemyState : EnemyState
{
    public Knight m_knight;

    public KnightEnemyState(EnemyEntity p_enemy)
        : base(p_enemy)
    {
        m_knight = p_enemy as Knight;
    }
}
