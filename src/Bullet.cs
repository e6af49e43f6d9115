/*
 * Moves a projectile in a straight line and gives it optional side effects. initialize starts the
 * spawn or idle animation, may schedule a timed explode and readies an area-damage collider.
 * update moves the bullet each frame, casting a ray ahead, and explodes on a hit in the collision
 * layer or on leaving the ±10 square. explode stops movement, turns on area damage and places tile
 * effects. It also fades sprites back, raises explodeAction and destroys the bullet, either at
 * once or after the explode animation. Damage callbacks can spawn flames or secondary bullets by
 * chance.
 */
using UnityEngine;
using DG.Tweening;
using GameDataEditor;
using System.Collections.Generic;
using System;

/// <summary>
/// One sprite fade. On spawn the alpha is set to from and tweened to to; on explode it is tweened
/// back to from. Both tweens take duration.
/// </summary>
[Serializable]
public class FadeSpriteData
{
    public float from;
    public float to;
    public float duration;
    public SpriteRenderer renderer;
}

public class Bullet : Projectile
{
    public bool m_spawns;
    public bool m_pierce;

    public bool m_playsSpawnAudio;
    public string m_spawnAudioKey;
    public bool m_usesCustomAnimation;

    public float m_explodeAfterTime = 0.0f;
    
    public LayerMask m_collisionLayer;

    [Space]
    public bool m_hasAreaDamage;
    public GameObject m_areaDamageCollider;

    [Space]
    public bool m_spawnTileEffectOnExplosion;

    public bool m_spawnTileEffectIfHitWall;

    public TileEffect m_tileEffect;
    public bool m_explodes = true;
    /// <summary>
    /// Compared with Random.Range(0, 100), which yields 0–99, so a value of 100 always passes.
    /// </summary>
    public float m_percentChanceToSpawnTileEffect = 100;

    [Space]
    public bool m_spawnsBulletOnDamage;
    public float m_percentChanceToSpawnBullet;
    public float m_bulletSpeed;
    public Vector2 m_bulletDirection;

    public Bullet m_bullet;

    [Space]
    public bool m_spawnsFlameOnDamage;
    public bool m_spawnsFlamesWhileMoving;
    public float m_distanceTraveledToSpawn;
    public float m_flameSpeed;
    public FlambeauFlame m_flame;

    /// <summary>
    /// Starts as an empty delegate, so calling it with no subscribers still works.
    /// </summary>
    public event System.Action explodeAction = () => { };

    [Space]
    public List<GameObject> m_afterSpawnsObjects;

    public List<FadeSpriteData> m_fadeSprites;

    /// <summary>
    /// Where the last trailing flame was spawned. The distance from this point decides when the
    /// next one appears.
    /// </summary>
    private Vector2 m_lastPointSpawned;

    private Tween m_explodeTween;

    public override void initialize()
    {
        base.initialize();

        if(m_playsSpawnAudio)
        {
            AudioController.Play(m_spawnAudioKey);
        }

        if (!m_usesCustomAnimation)
        {
            if (m_spawns)
            {
                m_animator.PlayWithCallBack("spawn", OnSpawn);
            }
            else
            {
                m_animator.Play("idle");
            }
        }

        // A timed explode, cancelled when the bullet explodes or is destroyed first.
        if(m_explodeAfterTime > 0)
        {
            m_explodeTween = DOVirtual.DelayedCall(m_explodeAfterTime, explode);
        }

        if(m_spawnsFlamesWhileMoving)
        {
            m_lastPointSpawned = position;
        }

        if(m_hasAreaDamage && m_areaDamageCollider)
        {
            m_areaDamageCollider.GetComponent<Damager>().initialize(this);
            m_areaDamageCollider.SetActive(false);
        }
    }

    private void OnSpawn()
    {
        m_animator.Play("idle");

        // OnSpawn runs only as the spawn animation's callback, so these objects appear only for
        // spawning bullets without a custom animation.
        if(m_afterSpawnsObjects != null)
        {
            for(int i = 0; i < m_afterSpawnsObjects.Count; i++)
            {
                m_afterSpawnsObjects[i].gameObject.SetActive(true);
            }
        }

        if(m_fadeSprites != null)
        {
            for(int i = 0; i < m_fadeSprites.Count; i++)
            {
                FadeSpriteData data = m_fadeSprites[i];
                // Alpha is forced to from before the fade, so the tween always starts from that
                // value.
                data.renderer.color = new Color(data.renderer.color.r, data.renderer.color.g, data.renderer.color.b, data.from);
                data.renderer.DOFade(data.to, data.duration);
            }
        }
    }

    public override void update(float p_deltaTime)
    {
        if (m_active)
        {
            // Leaving the square from -10 to 10 on either axis makes the bullet explode and skips
            // the rest of the frame.
            if(position.y > 10 || position.y < -10 || position.x > 10 || position.x < -10)
            {
                explode();
                return;
            }

            // The ray covers half of this frame's travel. At speed 8 and 0.02 s, the bullet moves
            // 0.16 and the ray probes 0.08 ahead.
            RaycastHit2D hit = Physics2D.Raycast(position, m_defaultDirection, m_defaultSpeed * 0.5f * p_deltaTime, m_collisionLayer);
            // A hit on the bullet's own transform is ignored. Any other hit explodes the bullet,
            // and it does not move this frame.
            if(hit.transform != null && hit.transform != this.transform)
            {
                if(m_tileEffect && m_spawnTileEffectIfHitWall)
                {
                    // Only horizontal shots leave a tile effect on a wall, and only when the
                    // object hit has a WallEntity.
                    if (m_defaultDirection.Equals(Vector2.right) || m_defaultDirection.Equals(Vector2.left))
                    {
                        int prob = UnityEngine.Random.Range(0, 100);
                        if (prob <= m_percentChanceToSpawnTileEffect)
                        {
                            if (hit.transform.GetComponent<WallEntity>() != null)
                            {
                                placeTileEffect();
                            }
                        }
                    }
                }

                explode();
            }
            else
            {
                this.transform.Translate(m_defaultSpeed * m_defaultDirection * p_deltaTime);
            }

            if(m_spawnsFlamesWhileMoving)
            {
                if(m_flame)
                {
                    // A flame is dropped each time the bullet has moved at least
                    // m_distanceTraveledToSpawn since the last one.
                    if(Vector2.Distance(m_lastPointSpawned, position) >= m_distanceTraveledToSpawn)
                    {
                        m_lastPointSpawned = position;
                        spawnFlame();
                    }
                }
            }
        }
    }

    public virtual void explode()
    {
        // Killing the delayed call stops the timer from calling explode a second time.
        if (m_explodeTween != null) { m_explodeTween.Kill(); m_explodeTween = null; }
        m_defaultSpeed = 0.0f;
        m_active = false;
        // Clearing m_active and the damager stops movement and further hits while the explode
        // animation plays.
        m_damager.active = false;

        if(m_hasAreaDamage && m_areaDamageCollider)
        {
            m_areaDamageCollider.SetActive(true);
        }

        if(m_tileEffect && m_spawnTileEffectOnExplosion)
        {
            placeTileEffect();
        }

        if(m_fadeSprites != null)
        {
            for(int i = 0; i < m_fadeSprites.Count; i++)
            {
                FadeSpriteData data = m_fadeSprites[i];
                data.renderer.DOFade(data.from, data.duration);
            }
        }

        if(explodeAction != null)
        {
            explodeAction();
        }

        if (m_explodes)
        {
            // destroy runs when the explode animation finishes, or immediately when m_explodes is
            // false.
            m_animator.PlayWithCallBack("explode", destroy);
        }
        else
        {
            destroy();
        }
    }

    protected virtual void placeTileEffect()
    {
        TileEffect te = m_gameController.currentRoom.spawnEntity<TileEffect>(m_tileEffect);
        // The effect is placed one direction-length behind the bullet, then given the bullet's
        // direction.
        te.position = this.position - m_defaultDirection;
        te.place(m_defaultDirection);
    }

    protected virtual void spawnFlameWithRandomChance()
    {
        // prob is 0–99 and succeeds when prob <= chance, so a chance of 30 succeeds on 31 of the
        // 100 rolls.
        int prob = UnityEngine.Random.Range(0, 100);
        if(prob <= m_percentChanceToSpawnBullet)
        {
            spawnFlame();
        }
    }

    /// <summary>
    /// Uses the same chance field as the flame roll.
    /// </summary>
    protected virtual void spawnBulletWithRandomChance(Vector2 p_position)
    {
        int prob = UnityEngine.Random.Range(0, 100);
        if (prob <= m_percentChanceToSpawnBullet)
        {
            spawnBullet(p_position);
        }
    }

    protected virtual void spawnBullet(Vector2 p_position)
    {
        Bullet b = m_gameController.currentRoom.spawnProjectile<Bullet>(m_bullet.gameObject);
        b.position = p_position;
        b.shootDefault(m_bulletSpeed, m_bulletDirection, false, false);
    }

    protected virtual void spawnFlame()
    {
        FlambeauFlame f = m_gameController.currentRoom.spawnProjectile<FlambeauFlame>(m_flame.gameObject);
        // Spawned half a unit back along the horizontal direction and half a unit up, then shot
        // downward with the negated horizontal direction as its third argument.
        f.position = new Vector2(this.position.x - (m_defaultDirection.x * 0.5f), this.position.y + 0.5f);
        f.shoot(m_flameSpeed, Vector2.down, -m_defaultDirection.x);
    }

    public override void OnDidDamage(HitBox p_hitBox)
    {
        base.OnDidDamage(p_hitBox);

        if(m_spawnsFlameOnDamage)
        {
            if(m_flame)
            {
                spawnFlameWithRandomChance();
            }
        }

        if(m_spawnsBulletOnDamage)
        {
            if(m_bullet && p_hitBox.entity)
            {
                spawnBulletWithRandomChance(p_hitBox.entity.position);
            }
        }

        // A non-piercing bullet that explodes ends on its first damage. Piercing bullets and
        // bullets that do not explode carry on.
        if(this.m_explodes && !m_pierce)
        {
            explode();
        }
    }

    public override void destroy()
    {
        // Killing the timer here stops it from calling explode on a bullet that has already been
        // destroyed.
        if (m_explodeTween != null) { m_explodeTween.Kill(); m_explodeTween = null; }

        // A tile effect is placed here only when neither explosion nor wall-hit placement is
        // configured, so those bullets do not get a second one on destroy.
        if(m_tileEffect && !m_spawnTileEffectOnExplosion && !m_spawnTileEffectIfHitWall)
        {
            placeTileEffect();
        }

        base.destroy();
    }

}
