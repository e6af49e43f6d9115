/*
 * Adds armor when the player touches the pickup. The amount is value × the game state's soul-heart
 * multiplier, rounded up. It then refreshes the health display, plays a sound, shows the effect
 * and destroys itself. Unlike the heart pickup, this code has no full-health check.
 */
using UnityEngine;
using GameDataEditor;

public class SoulHeartPickup : PickupEntity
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
            if (m_gameController != null)
            {
                GameState gameState = m_gameController.gameState;
                int amount = Mathf.CeilToInt(m_pickupData.value * gameState.soulHeartValue);
                m_player.health.currentArmor += amount;

                m_player.updateHealthAnimated();

                AudioController.Play("Pickup-Heart");
                spawnPickupEffect();
                destroy();
            }
        }
    }
}
