using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Enemy that shoots on a timer, optionally trailing a row of flame pillars behind each bullet.
/// </summary>
public class Gunner : EnemyEntity {
	public bool m_layFlamePillars;
	public float m_shootDelay;
	public float m_bulletSpeed;
	public Projectile m_projectilePrefab;
	
	[Space]
	public Transform m_projectileSpawnPoint;
	
	private Projectile m_currentProjectile;
	private bool m_isSpawning;
	private bool m_isShooting;
	private float m_shootTimer;
	private Vector2 m_facingDirection;
	
	private List<FlamePillar> m_flamePillars;
	private float m_firePillarActivationDelay;
	private float m_firePillarTimer;
	private int m_currentFirePillar;

	/// Creates a new Gunner object
    public Gunner() { }

	/// Initializes the entity
	public override void initialize() {
		base.initialize();
		m_isSpawning = true;
		m_isShooting = false;
		m_shootTimer = 0;
		m_damager.active = false;
		m_facingDirection = position.x > 0 ? Vector2.left : Vector2.right;
		// Faces the centre: at positive x it faces left with scale 1, otherwise it is mirrored.
		scaleX = m_facingDirection.Equals(Vector2.left) ? 1 : -1;
		m_facePlayerOnDeath = false;
		
		// Calculate the fire pillar delay.
		m_firePillarActivationDelay = 1.0f / m_bulletSpeed * 0.5f; //frame / speed (for our 60fps/s) * might have to make it a little shorter as well
		m_firePillarTimer = 0;
		m_currentFirePillar = 0;
		
		AudioController.Play("Spawn-Other");
		m_animator.PlayWithCallBack("spawn", spawningFinished);
		if(m_layFlamePillars) {
			createFlamePillars();
		}
		
	}
	
	// After spawn
	private void spawningFinished() {
		m_animator.Play("idle");
		m_isSpawning = false;
		m_shootTimer = 0;
		m_damager.active = true;
		// First shot fires right after spawning, then the timer takes over.
		shoot(); // Bang
	}

	/// Updates the enemy
	public override void update(float p_deltaTime) {
		// No timer or pillar progress while spawning, mid-attack, inactive or killed.
		if(m_isSpawning || m_isShooting || !m_active || m_killed) {
			return;
		}
		// Set timer for next shoot()
		m_shootTimer += p_deltaTime;
		if(m_shootTimer >= m_shootDelay) {
			m_shootTimer = 0;
			shoot();
		}
		
		// Handle logic for the flame pillars
		if(m_currentProjectile != null && m_currentProjectile.m_active && m_layFlamePillars) {
			m_firePillarTimer += p_deltaTime;
			
			if(m_firePillarTimer >= m_firePillarActivationDelay && m_currentFirePillar < m_flamePillars.Count) {
				m_firePillarTimer = 0;
				Utils.setActive(m_flamePillars[m_currentFirePillar], true);
				m_flamePillars[m_currentFirePillar].activate();
				m_currentFirePillar++;
			}
		}
	}

	/// Performs a single shot, also the main attack
	private void shoot() {
		m_isShooting = true;
		m_animator.PlayWithOnKeyFrameEvent("attack", 
			(int frame)=> {
				// The bullet leaves on frame 14; the shooting flag clears there, so the timer
				// resumes before the animation ends.
				if(frame == 14) {
					AudioController.Play("Gunner-Shot");
                    Room room = m_gameController.currentRoom;
					m_currentProjectile = room.spawnProjectile<Projectile>(m_projectilePrefab.gameObject, true);
					m_currentProjectile.position = m_projectileSpawnPoint.position;
					m_currentProjectile.shootDefault(m_bulletSpeed, m_facingDirection, false, false);
					m_isShooting = false;
					// Reset values for creating flame pillars
					m_firePillarTimer = m_firePillarActivationDelay;
					m_currentFirePillar = 0;
				}
				
				if(frame == m_animator.GetFrameCount() - 1) {
					m_animator.Play("idle");
				}
			}
		);
	}
	
	// Creates the flame pillars the gunner enemy drops
	private void createFlamePillars() {
		m_flamePillars = new List<FlamePillar>();
		
		// Row starts 0.75 from the gunner on its facing side and steps 0.5 per pillar, ending 3.25
		// away.
		float pillarSpawnX = position.x + 0.75f * m_facingDirection.x;
		float pillarSpawnY = position.y;
		for(int i = 0; i < 6; i++) {
			// Spawn 6 pillars, 0.5f apart, 0.75f from the gunner
			FlamePillar fp = m_gameController.currentRoom.spawnUsingPrefabName<FlamePillar>("FlamePillar", false);
			fp.position = new Vector2(pillarSpawnX + (m_facingDirection.x * (0.5f * i)), pillarSpawnY);
			// Pillars stay hidden until the bullet passes and they are activated one by one.
			fp.gameObject.SetActive(false);
			m_flamePillars.Add(fp);
		}
	}
	
	/// Handles the entities death
    public override void OnDeath(DamageInfo p_damageInfo, Entity p_entity) {
		// Clean up needed here
		if(m_layFlamePillars) {
			for(int i = 0; i < m_flamePillars.Count; i++) {
				// Burning pillars finish their despawn before dying; idle ones still alive are
				// destroyed at once.
				if(m_flamePillars[i].activated) {
					m_flamePillars[i].m_deathAfterDespawn = true;	
				} else {
					if(m_flamePillars[i].m_active) {
						m_flamePillars[i].destroy();
					}
				}
			}
			m_flamePillars = null;
		}
        // Removes the cached keyframe handler so a pending attack callback does not fire after
        // death.
        this.m_animator.OnKeyFrameEvent -= this.m_animator.cacheKeyFrameAction;
		base.OnDeath(p_damageInfo, p_entity);
	}
}
