/*
 * Runs an enemy that spawns from a lantern, fades in, then walks back and forth across the room.
 * Each time it reaches a side limit it casts a downward flame. Spawning and casting are flags that
 * pause movement; the spawn callbacks and the cast's keyframe handler clear them. OnDeath stops an
 * unfinished fade so its callback cannot make a dead enemy attackable.
 */
using UnityEngine;
using DG.Tweening;

public class Flambeau : EnemyEntity {
	public float m_speed;
	public SpriteAnimation m_lantern;
	public FlambeauFlame m_flambeauFlame;
	public Transform m_flameSpawnPoint;
	public float m_shootSpeed;

	private bool m_isSpawning;
	private bool m_isCasting;
	private Vector2 m_direction;
	private float m_sideLimit;
	private Tweener m_fadeInTween;

	/// Creates a new Flambeau object
	public Flambeau() {
		// Empty
	}

	/// Initializes the Flambeau
    public override void initialize() {
		base.initialize();
		m_sideLimit = 1.6f;
		m_isSpawning = true;
		Utils.setActive(m_damager, false);
		// Walks toward the centre: an enemy spawning at x = 1 moves left, while one at x <= 0
		// moves right and is mirrored.
		m_direction = position.x > 0 ? Vector2.left : Vector2.right;
		if(m_direction.Equals(Vector2.right)) {
			transform.localScale = new Vector3(-1, 1, 1);
		}
		m_renderer.color = new Color(1, 1, 1, 0f);
		m_shadow.gameObject.SetActive(false);
		AudioController.Play("Spawn-Other");
		m_lantern.PlayWithCallBack("spawn",
			() => {
				// If the enemy was killed during the spawning state, then return out
				if(!m_active) {
					return;
				}
				// Jump off the stick
				m_lantern.Play("idle");
				m_animator.Play("idle-no-lantern");
				// Pop out of the cracks
				m_fadeInTween = m_renderer.DOFade(1f, 0.25f).OnComplete(
					() => {
						Utils.setActive(m_damager, true);
						m_hitBox.active = true;
						m_animator.Play("idle");
						m_lantern.gameObject.SetActive(false);
						m_isSpawning = false;
						m_shadow.gameObject.SetActive(true);
					}
				);
			}
		);
	}

	public override void update(float p_deltaTime) {
		if(!m_active) {
			return;
		}
		
		if(!m_isSpawning && !m_isCasting) {
			updateMove(p_deltaTime);
		}
	}

	/// Moves the enemy
	private void updateMove(float p_deltaTime) {
		if(m_direction.Equals(Vector2.left)) {
			if(position.x <= -m_sideLimit) {
				// Passes the side the flame should drift toward, back across the room; for
				// example, reaching x = -1.6 while walking left shoots with 1.
				cast(1f);
			}
		} else if(m_direction.Equals(Vector2.right)) {
			if(position.x >= m_sideLimit) {
				cast(-1f);
			}
		}

		// cast has already reversed m_direction, so this step moves the enemy back inside the
		// limit.
		transform.Translate(m_direction * m_speed * p_deltaTime);
	}

	/// Casts the flame spell
	private void cast(float p_intialDir) {
		m_isCasting = true;
		m_direction = m_direction.Equals(Vector2.left) ? Vector2.right : Vector2.left;
		m_animator.PlayWithOnKeyFrameEvent("spawn-flame", 
			(int frame) => {
				if(frame == 9) {
					Room room = m_gameController.currentRoom;
					FlambeauFlame flame = room.spawnProjectile<FlambeauFlame>(m_flambeauFlame.gameObject, true);
					flame.position = m_flameSpawnPoint.position;
					flame.shoot(m_shootSpeed, Vector2.down, p_intialDir);
				} else if(frame == 17) {
					// Frame 17 ends the cast: movement resumes and the sprite is mirrored to match
					// the reversed direction.
					m_isCasting = false;
					m_animator.Play("idle");
					if(m_direction.Equals(Vector2.right)) {
						transform.localScale = new Vector3(-1, 1, 1);
					} else {
						transform.localScale = Vector3.one;
					}
				}
			}
		);
	}
	
	/// Handles the entities death
    public override void OnDeath(DamageInfo p_damageInfo, Entity p_entity) {
		m_renderer.color = Color.white;

		// Make sure fade in tween is done
		if(m_fadeInTween != null && m_fadeInTween.IsActive()) {
			// Killing without completing keeps OnComplete from turning the damager and hitbox back
			// on for a dead enemy.
			m_fadeInTween.Kill(false);
		}

		base.OnDeath(p_damageInfo, p_entity);
	}
}
