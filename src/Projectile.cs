/*
 * Serves as the base for projectiles. It marks the entity as a projectile and enables its hit box
 * only when the game state says flashlights destroy projectiles. It stores speed, direction or
 * target for subclasses to use in their own update, and shootDefault also sets sprite flipping
 * from the direction. When killed by damage whose id is "flashlight", it plays a clash effect at
 * its position that returns to its pool when the animation ends.
 */
using System;
using UnityEngine;

public class Projectile : Entity
{
    protected Vector2 m_defaultDirection;
    protected float m_defaultSpeed;
    protected Vector2 m_target;

    public override bool isProjectile
    {
        get { return true; }
    }

    public override void initialize()
    {
        base.initialize();

        if (m_hitBox)
        {
            m_hitBox.active = m_gameController.gameState.flashlightsDestroyProjectiles;
        }
    }

    public virtual void shootDefault(float p_speed, Vector2 p_direction, bool flipX = false, bool flipY = false)
    {
        m_defaultSpeed = p_speed;
        m_defaultDirection = p_direction;
        
        // Set X flipping depending on projectile direction
        if (Mathf.Abs(m_defaultDirection.x) > 0f)
        {
            if (flipX)
            {
                // Equals is exact, so only a direction of exactly (1,0) counts as right. With
                // flipX false, right gives scaleX -1 and any other direction with a non-zero x
                // gives 1.
                scaleX = m_defaultDirection.Equals(Vector2.right) ? 1 : -1;
            }
            else
            {
                scaleX = m_defaultDirection.Equals(Vector2.right) ? -1 : 1;
            }
        }

        // Set Y flipping depending on projectile direction
        if (flipY)
        {
            // With flipY set, an upward direction flips the sprite vertically. A purely vertical
            // direction leaves scaleX untouched.
            scaleY = m_defaultDirection.y > 0f ? -1 : 1;
        }
    }

    public virtual void shootBody(float p_force, Vector2 p_direction)
    {
        
    }

    public virtual void shootToTarget(float p_speed, Vector2 p_target)
    {
        m_defaultSpeed = p_speed;
        m_target = p_target;
    }

    public override void OnDeath(DamageInfo p_damageInfo, Entity p_entity)
    {
        // Check for hit collision and if hit by a flashlight
        if (p_damageInfo != null && !string.IsNullOrEmpty(p_damageInfo.id) && p_damageInfo.id.Equals("flashlight"))
        {
            // The effect is despawned through the pool named after the spawned transform, so that
            // name must match a pool in PoolsManager.
            Transform lClashEffect = m_gameController.currentRoom.spawnPrefab("ClashEffect");
            lClashEffect.position = position;
            SpriteAnimation lAnimator = lClashEffect.GetComponent<SpriteAnimation>();
            lAnimator.PlayWithCallBack("projectile-destroyed", () =>
            {
                QuickPool.PoolsManager.Instance[lClashEffect.name].Despawn(lClashEffect.gameObject);
            });
        }

        // Base death handling runs whether or not the clash effect was spawned.
        base.OnDeath(p_damageInfo, p_entity);
    }
}
