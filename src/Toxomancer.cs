/*
 * Drives an enemy that walks in from beyond ±1.8 while spawning. It then patrols across the room,
 * or within one half when any meta is set. When lined up with the player, it fires a projectile at
 * a floor segment. updateBehaviour sends each frame to spawn, cast or move. The cast runs on
 * keyframe events of the attack clip: they show the tell, spawn a ToxomancerSkull aimed at a
 * blinking segment, and finally clear m_isCasting so movement resumes. m_castingTimer then delays
 * the next cast and counts down only outside a cast.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
using DG.Tweening;

public class Toxomancer : EnemyEntity {
    public float m_speed;
    public float m_shootSpeed;
    public float m_delayBetweenCasting;

    // Magic casting
    public Transform m_attackDownSpawnPoint;
    public Transform m_attackUpSpawnPoint;
    public Projectile m_projectilePrefab;
    public SpriteAnimation m_tell;
    public Transform m_tellPositionUp;
    public Transform m_tellPositionDown;

    private bool m_isTurning;
    private bool m_isSpawning;
    private bool m_staysToOneSide;
    private bool m_isCasting;
    private float m_castingTimer;
    private Vector2 m_lastDirection;

    private float m_sideLimit;
    private float m_side;

    private FloorSegmentEntity m_lingeringFloorSegment;

    public override void initialize() {
        base.initialize();

        m_sideLimit = 1.8f;

        m_isSpawning = true;
        m_isTurning = false;
        m_isCasting = false;

        // The sign of the spawn x picks the half to stay on; x = 0 counts as the right, since
        // Mathf.Sign(0) is 1.
        m_side = Mathf.Sign(this.position.x);

        m_tell.setActive(false);

        m_animator.Play("idle");
    }

    public override void applyMeta(string p_meta) {
        base.applyMeta(p_meta);

        if (!string.IsNullOrEmpty(m_meta)) {
            m_staysToOneSide = true;
            m_side = Mathf.Sign(this.position.x);
        } else {
            m_staysToOneSide = false;
        }
    }

    public override void update(float p_deltaTime) {
        if (m_active) {
            updateBehaviour(p_deltaTime);
        }
    }

    private void updateBehaviour(float p_deltaTime) {
        if (m_isSpawning) {
            updateSpawn(p_deltaTime);
        } else {
            if (m_isCasting) {
                updateMagicCast(p_deltaTime);
            } else {
                updateMove(p_deltaTime);
            }
        }
    }

    private void updateSpawn(float p_deltaTime) {
        if (this.position.x > m_sideLimit) {
            this.transform.Translate(Vector2.left * m_speed * p_deltaTime);
            m_renderer.transform.localScale = new Vector2(1f, 1f);
        } else if (this.position.x < -m_sideLimit) {
            this.transform.Translate(Vector2.right * m_speed * p_deltaTime);
            m_renderer.transform.localScale = new Vector2(-1f, 1f);
        } else {
            // Once inside ±m_sideLimit, the patrol starts heading toward the centre from whichever
            // side the enemy is on.
            if (this.position.x > 0) {
                m_lastDirection = Vector2.left;
            } else {
                m_lastDirection = Vector2.right;
            }

            m_isSpawning = false;
        }
    }

    private void updateMove(float p_deltaTime) {
        Vector2 direction = m_lastDirection;

        // With m_staysToOneSide, the patrol bounces between 0.5 and m_sideLimit on its own side,
        // mirrored on the left. For example, on the right it turns left at x ≥ 1.8 and right at x
        // ≤ 0.5. Otherwise it spans −1.8 to 1.8.
        if (m_staysToOneSide) {
            if (m_side > 0) {
                if (this.position.x <= 0.5f) {
                    direction = Vector2.right;
                } else if (this.position.x >= m_sideLimit) {
                    direction = Vector2.left;
                }
            } else {
                if (this.position.x >= -0.5f) {
                    direction = Vector2.left;
                } else if (this.position.x <= -m_sideLimit) {
                    direction = Vector2.right;
                }
            }
        } else {
            if (this.position.x <= -m_sideLimit) {
                direction = Vector2.right;
            } else if (this.position.x >= m_sideLimit) {
                direction = Vector2.left;
            }
        }

        this.transform.Translate(direction * m_speed * p_deltaTime);

        // The !m_isTurning check keeps a second turn clip from restarting the first; the sprite
        // flips only when the turn clip ends.
        if (direction != Vector2.zero && m_lastDirection != direction && !m_isTurning) {
            m_isTurning = true;
            m_animator.PlayWithCallBack("turn", () => {
                m_isTurning = false;

                if (direction.x > 0) {
                    m_renderer.transform.localScale = new Vector2(-1f, 1f);
                } else {
                    m_renderer.transform.localScale = new Vector2(1f, 1f);
                }

                m_animator.Play("idle");
            });
        }

        // Count down after casting
        if (m_castingTimer > 0f && !m_isCasting) {
            m_castingTimer -= p_deltaTime;
        }

        // A cast needs no turn in progress and an expired cooldown. The enemy must also be
        // strictly inside ±m_sideLimit, with the player within 0.1 units horizontally.
        if (!m_isTurning && m_castingTimer <= 0) {
            if (this.position.x < m_sideLimit && this.position.x > -m_sideLimit) {
                if (Mathf.Abs(m_player.position.x - this.position.x) < 0.1f) {
                    m_isCasting = true;
                    m_castingTimer = m_delayBetweenCasting;

                    // Below y = 0 it attacks upward from the up spawn point; otherwise it attacks
                    // downward.
                    var attackUp = this.position.y < 0;
                    var animationName = attackUp ? "attack-up" : "attack";
                    Vector2 spawnPoint = attackUp ? m_attackUpSpawnPoint.position : m_attackDownSpawnPoint.position;

                    // Find the floor segment to blink
                    LayerMask floorTileMask = m_gameController.currentRoom.m_tileLayer;
                    Vector2 hitDir = attackUp ? Vector2.up : Vector2.down;
                    Vector2 shootTarget = Vector2.zero;
                    // The ray starts at the spawn point's x and the player's height and reaches 1
                    // unit toward the floor or ceiling. If no floor segment is hit, the cast is
                    // dropped, but m_castingTimer is already reset, so the next try waits the full
                    // delay.
                    RaycastHit2D hit = Physics2D.Raycast(new Vector2(spawnPoint.x, m_player.position.y), hitDir, 1f, floorTileMask);

                    if (hit.transform != null) {
                        m_lingeringFloorSegment = hit.transform.GetComponent<FloorSegmentEntity>();

                        if (m_lingeringFloorSegment != null) {
                            m_lingeringFloorSegment.blink(ColorUtils.ToColor("#ffffff"), BlendModes.BlendMode.Overlay);
                            // The target sits 0.125 above the segment's position when shooting
                            // down, and 0.25 below it when shooting up.
                            float yOffset = (hitDir.y < 0) ? 0.125f : -0.25f;
                            shootTarget = new Vector2(spawnPoint.x, m_lingeringFloorSegment.position.y + yOffset);
                        } else {
                            m_isCasting = false;
                            return;
                        }
                    } else {
                        m_isCasting = false;
                        return;
                    }

                    // Trigger the cast animation
                    m_animator.PlayWithOnKeyFrameEvent(animationName, (int frame) => {
                        if (frame == 16) {
                            m_tell.setActive(true);
                            m_tell.Play("tell");
                            m_tell.transform.position = attackUp ? m_tellPositionUp.position : m_tellPositionDown.position;
                        }

                        if (frame == 19) {
                            m_tell.setActive(false);

                            AudioController.Play("Phantom-Spell");
                            var room = m_gameController.currentRoom;
                            var projectile = room.spawnProjectile<ToxomancerSkull>(m_projectilePrefab.gameObject);

                            projectile.position = spawnPoint;
                            // The same segment stays in m_lingeringFloorSegment, so OnDeath can
                            // stop its blink.
                            projectile.setFloorTile(m_lingeringFloorSegment);
                            projectile.shootToTarget(m_shootSpeed, shootTarget);
                        }

                        // The end of the animation
                        if (frame == 27) {
                            m_isCasting = false;
                            m_animator.Play("idle");
                        }
                    });
                }
            }
        }

        // While moving and not turning or casting, any clip other than idle, such as a finished
        // turn, is replaced by idle, the clip played while patrolling.
        if (direction != Vector2.zero && !m_isTurning && !m_isCasting) {
            if (!m_animator.currentAnimationName.Equals("idle")) {
                m_animator.Play("idle");
            }
        }

        m_lastDirection = direction;
    }

    private void updateMagicCast(float p_deltaTime) {
    }

    public override void OnDeath(DamageInfo p_damageInfo, Entity p_entity) {
        if (m_lingeringFloorSegment) {
            m_lingeringFloorSegment.stopBlink();
        }

        base.OnDeath(p_damageInfo, p_entity);
    }
}
