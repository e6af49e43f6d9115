/*
 * Runs a soul currency pickup that can home in on the player. After startMoveToPlayer, each update
 * pushes the body toward the player with a force of 10, on top of the starting impulse. On contact
 * it adds value × the soul multiplier, rounded down, to both the run's soul total and the saved
 * player data's total. It also notifies achievements, plays a sound and destroys itself. It has no
 * shadow.
 */
using UnityEngine;
using GameDataEditor;
using DG.Tweening;

public class SoulPickup : PickupEntity
{
    private float m_speed;
    private bool m_startMoving;

    public override void initialize()
    {
        base.initialize();
        m_startMoving = false;
    }

    public override void update(float p_deltaTime)
    {
        base.update(p_deltaTime);

        if (m_startMoving)
        {
            updateMoveToPlayerState();
        }
    }

    public override void startMoveToPlayer(Vector2 p_startingForce, bool p_overrideUpdate = false)
    {
        base.startMoveToPlayer(p_startingForce, p_overrideUpdate);
        m_speed = 10.0f;
        m_startMoving = true;
    }

    private void updateMoveToPlayerState()
    {
        // The direction is recomputed every frame and normalized, so the force stays at m_speed
        // whatever the distance.
        Vector2 direction = (m_player.position - this.position).normalized;
        m_body.AddForce(direction * m_speed, ForceMode2D.Force);
    }

    public override void triggerEnter(Collider2D p_other)
    {
        if(!m_collidable)
        {
            return;
        }

        Player p = p_other.transform.GetComponentInParent<Player>();
        if(p != null)
        {
            if(m_gameController != null)
            {
                // For example, value 2 at a multiplier of 1.25 adds floor(2.5) = 2 to both totals.
                int amount = Mathf.FloorToInt(m_pickupData.value * m_gameController.gameState.soulValue);
                m_gameController.gameState.totalSoulsCollected += amount;
                m_dataController.playerData.totalSoulsCollected += amount;

                // The visual effect is shown only for souls worth more than 1.
                if(m_pickupData.value > 1)
                {
                    spawnPickupEffect();
                }

                m_achievementController.OnSoulPickedUp();

                AudioController.Play("Pickup-Soul");

                destroy();
            }
        }
    }

    protected override void createShadow()
    {
    }
    public override void updateShadow(float p_deltaTime)
    {

    }
}
