/*
 * Extends Firefly so that, after dealing damage, it may drop a poison tile effect at the hit
 * entity's sprite. The drop chance and how long the poison lasts are set by the upgrade level.
 */
using UnityEngine;

public class Virusfly : Firefly
{
    public TileEffect m_molliPoison;
    private float m_dissipateTime;
    private float m_poisonSpawnChance;

    public override void setUpgradeLevel(int p_upgradeLevel)
    {
        base.setUpgradeLevel(p_upgradeLevel);

        // Level 1 gives a chance of 15 and 3 s, level 2 gives 20 and 3 s, level 3 gives 20 and 6
        // s, and any other level gives 25 and 6 s.
        if (m_upgradeLevel == 1)
        {
            m_poisonSpawnChance = 15f;
            m_dissipateTime = 3f;
        }
        else if (m_upgradeLevel == 2)
        {
            m_poisonSpawnChance = 20f;
            m_dissipateTime = 3f;
        }
        else if (m_upgradeLevel == 3)
        {
            m_poisonSpawnChance = 20f;
            m_dissipateTime = 6f;
        }
        else
        {
            m_poisonSpawnChance = 25f;
            m_dissipateTime = 6f;
        }
        
    }

    public override void OnDidDamage(HitBox p_hitBox)
    {
        base.OnDidDamage(p_hitBox);

        // Range(0, 100) yields 0 to 99 and the test is <=, so a chance of 15 succeeds on 16 of the
        // 100 values.
        int lRand = Random.Range(0, 100);
        if (lRand <= m_poisonSpawnChance)
        {
            // The spawned effect is then cast to PoisonGloop to set its dissipate time, so
            // m_molliPoison must be a PoisonGloop.
            TileEffect lPoisonEffect = m_gameController.currentRoom.spawnEntity<TileEffect>(m_molliPoison, true);
            lPoisonEffect.position = p_hitBox.entity.spriteRenderer.transform.position;
            lPoisonEffect.place(Vector2.down);
            ((PoisonGloop)lPoisonEffect).m_dissipateTime = m_dissipateTime;
        }
    }
}
