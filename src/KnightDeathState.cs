/// <summary>
/// Death state for the knight, adding nothing beyond KnightEnemyState.
/// </summary>
public class KnightDeathState : KnightEnemyState
{
    public KnightDeathState(EnemyEntity p_enemy)
        : base(p_enemy)
    {
    }
}
