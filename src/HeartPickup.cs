/*
 * Heals the player, acting only when the touching player is below max health. It heals by value ×
 * 4 × the game state's heart multiplier, rounded up, and clamps health to the maximum. It then
 * refreshes the health display and destroys itself. At full health the pickup stays where it is.
 */
using UnityEngine;
using GameDataEditor;

public class HeartPickup : PickupEntity
{
    public override void triggerEnter(Collider2D p_other)
    {
        if (!m_collidable)
        {
            return;
        }

        Player p = p_other.transform.GetComponentInParent<Player>();
        if (p != null)
        {
            if (m_gameController != null && p.health.currentHealth < p.health.maxHealth)
            {
                GameState gameState = m_gameController.gameState;
                // For example, value 1 with a multiplier of 0.6 heals ceil(2.4) = 3.
                int amount = Mathf.CeilToInt(m_pickupData.value * 4 * gameState.heartValue);

                m_player.health.currentHealth += amount;
                if(m_player.health.currentHealth > m_player.health.maxHealth)
                {
                    m_player.health.currentHealth = m_player.health.maxHealth;
                }

                AudioController.Play("Pickup-Heart");
                m_player.updateHealthAnimated();

                spawnPickupEffect();
                destroy();
            }
        }
    }
}
