using UnityEngine;

/// <summary>
/// Short-lived fire column that spawns, burns for a set time, despawns and hides itself.
/// </summary>
public class FlamePillar : Entity {
	public const float TIME_UNTIL_DESPAWN = 0.5f;

	public bool m_deathAfterDespawn;
	/// <summary>
	/// When set, activation happens by itself once the countdown reaches zero.
	/// </summary>
	public bool m_activateAfterTime;
	public float m_timeToActivate;

	[HideInInspector]
	public float m_timeUntilDespawn;
	
	private bool m_updateDespawnTimer;
	private float m_despawnTimer;
	private bool m_activated;
	
	public bool activated {
		get { return m_activated; }
	}

	/// Initializes the FlamePillar
    public override void initialize() {
		base.initialize();
		m_activated = false;
		m_updateDespawnTimer = false;
		m_damager.gameObject.SetActive(false);
		// A pillar is only killed after despawn if its gunner has died meanwhile.
		m_deathAfterDespawn = false;
		m_timeUntilDespawn = TIME_UNTIL_DESPAWN;
	}

	/// Activates the FlamePillar
	public void activate() {
		// Activation must re-enable the object because pillars are created hidden.
		gameObject.SetActive(true);
		m_activated = true;
		m_animator.PlayWithCallBack("spawn", OnSpawn);
	}
	
	/// Called when the FlamePillar completes spawning
	private void OnSpawn() {
		m_animator.Play("idle");
		m_damager.gameObject.SetActive(true);
		m_despawnTimer = 0f;
		m_updateDespawnTimer = true;
	}
	
	/// Called when the FlamePillar completes despawning
	private void OnDespawn() {
		m_activated = false;
		gameObject.SetActive(false);
		// Double check if the gunner killed it to do so
		if(m_deathAfterDespawn) {
			// Death runs only after the despawn animation, so a pillar its gunner left burning
			// finishes before going away.
			OnDeath(null, null);
		}
	}

	public override void update(float p_deltaTime) {
		if(m_updateDespawnTimer) {
			m_despawnTimer += p_deltaTime;
			if(m_despawnTimer >= m_timeUntilDespawn) {
				// Damager is turned off before the despawn animation starts.
				m_damager.gameObject.SetActive(false);
				m_updateDespawnTimer = false;
				m_animator.PlayWithCallBack("despawn", OnDespawn);
			}
		}

		if(m_activateAfterTime) {
			m_timeToActivate -= p_deltaTime;
			if(m_timeToActivate <= 0) {
				m_activateAfterTime = false;
				this.activate();
			}
		}
	}
}
