/*
 * Adds ectoplasm when a player touches the pickup while it is collectable. The amount is the data
 * value times the game state's ectoplasm multiplier, rounded down, and is added to the run total.
 * It then plays a sound, shows the pickup effect and destroys itself.
 */
using UnityEngine;
using GameDataEditor;
using DG.Tweening;

public class EctoplasmPickup : PickupEntity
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
                // For example, value 3 with a multiplier of 1.5 adds floor(4.5) = 4.
                gameState.totalEctoplasmCollected += Mathf.FloorToInt(m_pickupData.value * m_gameController.gameState.ectoplasmValue);

                AudioController.Play("Pickup-Ecto");

                spawnPickupEffect();
                destroy();
            }
        }
    }
}
