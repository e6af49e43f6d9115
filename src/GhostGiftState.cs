/*
 * Base for ghost gift states; gives subclasses the enemy already cast to GhostGift, or null if it
 * is some other type.
 */
using UnityEngine;
using GameDataEditor;

public class GhostGiftState : EnemyState
{
    #region Fields
    protected GhostGift m_gift;
    #endregion

    #region Constructors
    public GhostGiftState(EnemyEntity p_enemy) : base(p_enemy)
    {
        m_gift = p_enemy as GhostGift;
    }
    #endregion
}
