/*
 * Drives an enemy that clings to a floor, ceiling or wall and jumps between surfaces. applyMeta
 * reads the meta string, chooses the starting surface and snaps the spider onto it by raycast. The
 * spawn clip's callback starts a random jump timer. When the timer expires, calculateJump picks a
 * direction and target through getTargetPosition. It either drops straight across, or plays
 * 'jump-start', whose callback jump starts the move. update then moves the spider to the target
 * and, on arrival, re-arms the timer and sets its rotation.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
using DG.Tweening;

public class Spider : EnemyEntity {
    public const float MIN_JUMP_DELAY = 0.8f;
    public const float MAX_JUMP_DELAY = 1.6f;
    public const float SPEED = 4f;
    public const float DROP_SPEED = 6f;

    public LayerMask m_solidLayer;
    public TileEffect m_tileEffect;

    private float m_jumpDelay;
    private float m_jumpTimer;
    private Vector2 m_targetJumpSpot;

    private bool m_ceilingJumper;
    private bool m_randomJumper;
    private bool m_spawned;
    private bool m_jumping;
    private bool m_moveToJumpSpot;

    private bool m_jumpingToWall;
    private bool m_jumpingToFloor;

    private bool m_dropping;
    private float m_totalJumpDistance;
    private float m_currentSpeed;
    private bool m_canPlaceTileEffect;

    private Vector2 m_jumpDir;

    public override void initialize() {
		base.initialize();

		m_spawned = false;
        m_jumping = false;
        m_moveToJumpSpot = false;
        m_damager.active = false;
		m_hitBox.active = true;
    }        

    /// <summary>
    /// Meta values other than the two names leave both flags as they were.
    /// </summary>
    public override void applyMeta(string p_meta) {
		base.applyMeta(p_meta);

		if (string.IsNullOrEmpty(m_meta)) {
			m_ceilingJumper = false;
			m_randomJumper = false;
        } else if (m_meta.Equals("ceilingJumper")) {
			m_ceilingJumper = true;
			m_randomJumper = false;
		} else if (m_meta.Equals("randomJumper")) {
			m_ceilingJumper = false;
			m_randomJumper = true;
		}

		if (m_ceilingJumper) {
			this.rotation = 180;
			this.position = getTargetPosition(Vector2.up);
        } else if (m_randomJumper) {
			// A wall spider is rotated to grip the wall on its own side (90 for x > 0, 270
			// otherwise) and is raycast toward that wall.
			this.rotation = (this.position.x > 0) ? 90 : 270;

            Vector2 dir = (this.position.x > 0) ? Vector2.right : Vector2.left;

			this.position = getTargetPosition(dir);
		} else {
			this.rotation = 0;
			this.position = getTargetPosition(Vector2.down);
		}

		m_animator.PlayWithCallBack("spawn", OnSpawn);
	}

	private void OnSpawn() {
		m_spawned = true;
		m_animator.Play("idle");
        m_damager.active = true;

        setupJumpTimer();
	}

	public override void update(float p_deltaTime) {
        base.update(p_deltaTime);

        // m_jumping stays true from when the timer fires until setupJumpTimer runs on landing, so
        // the timer is frozen during 'jump-start' and the flight.
        if (m_spawned && !m_jumping) {
			m_jumpTimer += p_deltaTime;
			if (m_jumpTimer >= m_jumpDelay) {
				m_jumping = true;
				calculateJump();
			}
		}

		if (m_moveToJumpSpot) {
			this.position = Vector2.MoveTowards(this.position, m_targetJumpSpot, m_currentSpeed * p_deltaTime);

			// While dropping, the renderer eases toward a 0.75 local offset. Once half the total
			// distance remains, the rotation switches to the destination surface, which
			// m_ceilingJumper already describes. Normal jumps ease the offset back toward 1.
			if (m_dropping) {
				m_renderer.transform.localPosition = Vector2.MoveTowards(m_renderer.transform.localPosition, new Vector3(0, 0.75f), m_currentSpeed * 0.5f * p_deltaTime);
				if (Vector2.Distance(this.position, m_targetJumpSpot) <= m_totalJumpDistance * 0.5f) {
					m_dropping = false;
					if (m_ceilingJumper) {
						this.rotation = 180;
					} else {
						this.rotation = 0;
					}
				}
			} else {
				m_renderer.transform.localPosition = Vector2.MoveTowards(m_renderer.transform.localPosition, new Vector3(0, 1f), m_currentSpeed * 0.5f * p_deltaTime);
			}

			// Arrival within 0.01 units snaps the spider onto the target and re-arms the timer.
			// For non-drop jumps it also places the tile effect.
			if (Vector2.Distance(this.position, m_targetJumpSpot) <= 0.01f) {
				setupJumpTimer();

				m_renderer.transform.localPosition = new Vector3(0, 1f);
				this.position = m_targetJumpSpot;

				if (m_tileEffect && m_canPlaceTileEffect) {
					placeTileEffect();
				}

				m_animator.PlayWithCallBack("land", () => {
					m_animator.Play("idle");
				});

				if (m_jumpingToFloor) {
					if (m_ceilingJumper) {
						this.rotation = 180;
					} else {
						this.rotation = 0;
					}
				} else if (m_jumpingToWall) {
					if (m_jumpDir.x > 0) {
						this.rotation = 90;
					} else {
						this.rotation = 270;
					}
				}
			}
		}
	}

	/// <summary>
	/// A ceiling spider with getFloor below 2 drops straight down onto the floor beneath it.
	/// Otherwise it jumps diagonally down, away from its side, with x between 0.5 and 1.5. Passing
	/// true for oppositeSide lands it on the underside of the segment hit, so it stays a ceiling
	/// spider one level lower.
	/// </summary>
	private void calculateJump() {
		if (m_ceilingJumper) {
            m_dropping = this.getFloor() < 2;
            if (m_dropping) {
                m_jumpDir = Vector2.down;
            } else if (this.position.x > 0) {
                m_jumpDir = new Vector2(Random.Range(-1.5f, -0.5f), -1);
            } else if (this.position.x < 0) {
                m_jumpDir = new Vector2(Random.Range(0.5f, 1.5f), -1);
            } else {
                m_jumpDir = new Vector2(Random.Range(0, 2) > 0 ? 1 : -1, -1);
            }

            m_ceilingJumper = !m_dropping;
			m_targetJumpSpot = getTargetPosition(m_jumpDir, m_ceilingJumper);
            m_totalJumpDistance = Vector2.Distance(this.position, m_targetJumpSpot);
            if (m_dropping) {
                m_canPlaceTileEffect = false;
                m_currentSpeed = DROP_SPEED;
                m_moveToJumpSpot = true;
            } else {
                m_canPlaceTileEffect = true;
                m_currentSpeed = SPEED;
                this.scaleX = m_jumpDir.x > 0 ? 1 : -1;
                m_animator.PlayWithCallBack("jump-start", jump);
            }
        } else {
			// A floor spider, or a random jumper gripping a wall, above floor 2 drops straight up
			// to the ceiling.
			m_dropping = this.getFloor() > 2;
            if (m_dropping) {
                m_jumpDir = Vector2.up;
            } else if (this.position.x > 0) {
				m_jumpDir = new Vector2(Random.Range(-1.2f, -0.8f), 1);
			} else if (this.position.x < 0) {
				m_jumpDir = new Vector2(Random.Range(0.8f, 1.2f), 1);
			} else {
				m_jumpDir = new Vector2(Random.Range(0, 2) > 0 ? 1 : -1, 1);
			}

            // A non-drop jump goes diagonally up and, through oppositeSide, lands on top of the
            // segment hit, so floor and wall spiders climb until getFloor passes 2.
            // m_ceilingJumper then records whether the landing surface is a ceiling.
            m_ceilingJumper = m_dropping;
			m_targetJumpSpot = getTargetPosition(m_jumpDir, !m_ceilingJumper);
            m_totalJumpDistance = Vector2.Distance(this.position, m_targetJumpSpot);
            if (m_dropping) {
                m_canPlaceTileEffect = false;
                m_currentSpeed = DROP_SPEED;
                m_moveToJumpSpot = true;
            } else {
				m_canPlaceTileEffect = true;
				m_currentSpeed = SPEED;
				this.scaleX = m_jumpDir.x > 0 ? -1 : 1;
				m_animator.PlayWithCallBack("jump-start", jump);
			}
		}
	}

	protected virtual void placeTileEffect() {
		TileEffect tileEffect = m_gameController.currentRoom.spawnEntity<TileEffect>(m_tileEffect);
        // The effect is set at position minus offset: one unit below a ceiling spider, one unit
        // above any other. place gets the same offset.
        Vector2 offset = m_ceilingJumper ? Vector2.up : Vector2.down;
		tileEffect.position = this.position - offset;
        tileEffect.place(offset);
    }

	private void jump() {
		if (!m_active) return;

		AudioController.Play("Spider-Jump");
		m_moveToJumpSpot = true;
		m_animator.Play("jump");
	}

	private void setupJumpTimer() {
		m_jumping = false;
        m_moveToJumpSpot = false;
        m_jumpDelay = Random.Range(MIN_JUMP_DELAY, MAX_JUMP_DELAY);
        m_jumpTimer = 0;
	}

	/// <summary>
	/// update has no m_active check, so clearing these flags is what stops the jump timer and
	/// movement after death.
	/// </summary>
	public override void OnDeath(DamageInfo p_damageInfo, Entity p_entity) {
		m_jumping = false;
        m_moveToJumpSpot = false;
        m_spawned = false;

		base.OnDeath(p_damageInfo, p_entity);
	}

	/// <summary>
	/// Raycasts from 1/32 unit past the spider to the first solid collider, after clearing both
	/// surface flags so only this call sets them. A floor segment gives its top or bottom edge, and
	/// a wall its left or right edge. p_oppositeSide picks the far face and shifts the other axis:
	/// by 0.5 * direction.x for floors, or by collider height * direction.y for walls. Unknown
	/// colliders keep the hit point, and a miss gives (0, 0). x is then clamped to ±1.7.
	/// </summary>
	private Vector2 getTargetPosition(Vector2 p_direction, bool p_oppositeSide = false) {
		RaycastHit2D hit = Physics2D.Raycast(this.position + (p_direction * 0.03125f), p_direction, Mathf.Infinity, m_solidLayer);
		float x = 0;
		float y = 0;

		m_jumpingToWall = false;
		m_jumpingToFloor = false;

		if (hit.transform) {
			x = hit.point.x;
			y = hit.point.y;
            
            var floorSegment = hit.transform.GetComponent<FloorSegmentEntity>();
			var wallSegment = hit.transform.GetComponent<WallEntity>();

			if (floorSegment != null) {
				if (p_direction.y > 0) {
					y = p_oppositeSide ? floorSegment.top : floorSegment.bottom;
				} else if (p_direction.y < 0) {
					y = p_oppositeSide ? floorSegment.bottom : floorSegment.top;
				}
                x = p_oppositeSide ? x + (0.5f * p_direction.x) : x;
                m_jumpingToFloor = true;
            } else if (wallSegment != null) {
				if (p_direction.x > 0) {
					x = p_oppositeSide ? wallSegment.left : wallSegment.right;
				} else if (p_direction.x < 0) {
					x = p_oppositeSide ? wallSegment.right : wallSegment.left;
				}
                y = p_oppositeSide ? y + (wallSegment.collider2D.size.y * p_direction.y) : y;
                m_jumpingToWall = true;
            } else {
				Debug.LogWarningFormat("Using fallback for spiders, see if floors/walls were setup in this room.");
            }
        } else {
			Debug.LogWarningFormat("Raycast didnt hit anything, exiting.");
        }

        return new Vector2(Mathf.Clamp(x, -1.7f, 1.7f), y);
	}
}
