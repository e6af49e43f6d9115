/*
 * Drives a caster that walks in from outside x = ±1.8, then patrols sideways. When the player's x
 * is within 0.5 of its own, it stops to cast a skull projectile up or down. Spawning, casting and
 * moving are exclusive phases chosen on each update. A turn animation plays when the patrol
 * direction flips, and a cooldown separates casts. A non-empty meta pins it to the half of the
 * room it was in when the meta was applied.
 */
using UnityEngine;
public class Pyromancer : EnemyEntity
{
    public float m_speed;
    public float m_shootSpeed;
    public float m_delayBetweenCasting;

    public Transform m_attackDownSpawnPoint;
    public Transform m_attackUpSpawnPoint;
    public Transform m_skullSpawnPoint;
    public Projectile m_skullProjectile;
    public SpriteAnimation m_tell;
    public Transform m_tellPositionUp;
    public Transform m_tellPositionDown;

    private bool m_isTurning;
    private bool m_isSpawning;
    private bool m_isCasting;
    /// <summary>
    /// initialize does not set this, so a new instance starts at 0 and can cast as soon as the
    /// player lines up.
    /// </summary>
    private float m_castingTimer;

    private bool m_staysToOneSide;
    private Vector2 m_lastDirection;
    private float m_sideLimit;
    private float m_side;

    public override void initialize()
    {
        base.initialize();

        m_sideLimit = 1.8f;
        m_isSpawning = true;
        m_isTurning = false;
        m_isCasting = false;

        Utils.setActive(m_tell, false);
        m_animator.Play("idle");
    }

    public override void applyMeta(string p_meta)
    {
        base.applyMeta(p_meta);

        // Any non-empty meta counts; the side is the sign of x at this moment, so it depends on
        // where the entity was placed before applyMeta.
        if (!string.IsNullOrEmpty(m_meta))
        {
            m_staysToOneSide = true;
            m_side = Mathf.Sign(position.x);
        }
        else
        {
            m_staysToOneSide = false;
        }
    }

    public override void update(float p_deltaTime)
    {
        if (m_active)
        {
            updateBehaviour(p_deltaTime);
        }
    }

    private void updateBehaviour(float p_deltaTime)
    {
        if (m_isSpawning)
        {
            updateSpawn(p_deltaTime);
            return;
        }

        // While casting, updateMove is skipped, so the caster stands still and neither turns nor
        // counts down until keyframe 27 clears m_isCasting.
        if (m_isCasting)
        {
            updateMagicCast(p_deltaTime);
            return;
        }

        updateMove(p_deltaTime);
    }

    private void updateSpawn(float p_deltaTime)
    {
        // The caster walks inward while beyond 1.8 on either side, facing the way it walks. Once
        // inside, it starts patrolling toward the centre; at x = 1.7 that means left.
        if (position.x > m_sideLimit)
        {
            this.transform.Translate(Vector2.left * m_speed * p_deltaTime);
            m_renderer.transform.localScale = new Vector2(1, 1);
        }
        else if (position.x < -m_sideLimit)
        {
            this.transform.Translate(Vector2.right * m_speed * p_deltaTime);
            m_renderer.transform.localScale = new Vector2(-1, 1);
        }
        else
        {
            if (position.x > 0)
            {
                m_lastDirection = Vector2.left;
            }
            else
            {
                m_lastDirection = Vector2.right;
            }

            m_isSpawning = false;
        }
    }

    private void updateMove(float p_deltaTime)
    {
        Vector2 direction = m_lastDirection;

        // A one-sided patrol stays within 0.5 to 1.8 on the right or -1.8 to -0.5 on the left;
        // otherwise it ranges from -1.8 to 1.8. Inside the band, the previous direction is kept.
        if (m_staysToOneSide)
        {
            if (m_side > 0)
            {
                if (position.x <= 0.5f)
                {
                    direction = Vector2.right;
                }
                else if (position.x >= m_sideLimit)
                {
                    direction = Vector2.left;
                }
            }
            else
            {
                if (position.x >= -0.5f)
                {
                    direction = Vector2.left;
                }
                else if (position.x <= -m_sideLimit)
                {
                    direction = Vector2.right;
                }
            }
        }
        else
        {
            if (position.x <= -m_sideLimit)
            {
                direction = Vector2.right;
            }
            else if (position.x >= m_sideLimit)
            {
                direction = Vector2.left;
            }
        }

        this.transform.Translate(direction * m_speed * p_deltaTime);

        if (direction != Vector2.zero && m_lastDirection != direction)
        {
            // A turn is queued only if none is running; a second flip during a turn gets no
            // animation of its own, though m_lastDirection still updates below.
            if (!m_isTurning)
            {
                m_isTurning = true;

                m_animator.PlayWithCallBack("turn", () =>
                {
                    m_isTurning = false;

                    // The sprite scale is (-1, 1) when heading right and (1, 1) when heading left,
                    // the same as in updateSpawn.
                    if (direction.x > 0)
                    {
                        m_renderer.transform.localScale = new Vector2(-1, 1);
                    }
                    else
                    {
                        m_renderer.transform.localScale = new Vector2(1, 1);
                    }

                    m_animator.Play("idle");
                });
            }
        }

        // The cooldown runs down only while the caster is not casting.
        if (m_castingTimer > 0f && !m_isCasting)
        {
            m_castingTimer -= p_deltaTime;
        }

        // A cast needs no turn in progress, a spent cooldown, x strictly inside ±1.8 and the
        // player within 0.5 horizontally.
        if (!m_isTurning && m_castingTimer <= 0f)
        {
            if (position.x < m_sideLimit)
            {
                if (position.x > -m_sideLimit)
                {
                    if (Mathf.Abs(m_player.position.x - position.x) < 0.5f)
                    {
                        m_isCasting = true;
                        m_castingTimer = m_delayBetweenCasting;
                        // Below y = 0 the caster attacks upward, otherwise downward; the
                        // animation, spawn point, tell position and shot direction all follow this
                        // choice.
                        bool attackUp = position.y < 0;
                        string animationName = attackUp ? "attack-up" : "attack";
                        // The spawn point is captured now as a value and used at keyframe 19.
                        Vector2 spawnPoint = attackUp ? m_attackUpSpawnPoint.position : m_attackDownSpawnPoint.position;
                        Vector2 shootDir = attackUp ? Vector2.up: Vector2.down;

                        m_animator.PlayWithOnKeyFrameEvent(animationName, (int frame) =>
                        {

                            // Keyframe 16 shows the warning tell, keyframe 19 hides it and fires
                            // the skull, and keyframe 27 ends the cast and returns to idle.
                            if (frame == 16)
                            {
                                Utils.setActive(m_tell, true);
                                m_tell.Play("tell");
                                m_tell.transform.position = attackUp ? m_tellPositionUp.position : m_tellPositionDown.position;
                            }

                            if (frame == 19)
                            {
                                Utils.setActive(m_tell, false);

                                Room l_room = m_gameController.currentRoom;
                                Projectile l_skull = l_room.spawnProjectile<Projectile>(m_skullProjectile.gameObject, true);
                                l_skull.position = spawnPoint;

                                // The concrete type of the spawned prefab decides which firing
                                // call is used.
                                if (l_skull is PyromancerSkull)
                                {
                                    ((PyromancerSkull)l_skull).shoot(shootDir, m_shootSpeed);
                                }

                                if(l_skull is ToxomancerSkull)
                                {
                                    ((ToxomancerSkull)l_skull).shootDefault(m_shootSpeed, Vector2.down, false, false);
                                }
                            }

                            if (frame == 27)
                            {
                                m_isCasting = false;
                                m_animator.Play("idle");
                            }
                        });
                    }
                }
            }
        }

        // Outside turns and casts, idle is restarted only when another animation is playing, so it
        // is not reset on every frame.
        if (direction != Vector2.zero)
        {
            if (!m_isTurning && !m_isCasting)
            {
                if (!m_animator.currentAnimationName.Equals("idle"))
                {
                    m_animator.Play("idle");
                }
            }
        }

        m_lastDirection = direction;
    }

    private void updateMagicCast(float p_deltaTime)
    {

    }
}
