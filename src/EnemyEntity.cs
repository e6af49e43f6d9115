/*
 * Base for enemies. On initialize it resets the per-enemy defaults. It copies bestiary damage
 * values into the damager and runs the shared death effects: shake, facing, pickups, defeat
 * tracking and sound. Subclasses change the protected flags after base.initialize to skip parts of
 * this. Clearing m_callBaseDestroy, together with bomberDeath and baseDestory, lets them play a
 * death animation and finish destruction later.
 */
using UnityEngine;

public class EnemyEntity : Entity {
    public int m_sortOrder;
    protected GameDataEditor.GDEBestiaryData m_bestiaryData;
    protected bool m_facePlayerOnDeath;
    protected string m_deathSound;
    protected string m_meta;
    protected bool m_spawnsPickups;
    protected bool m_callBaseDestroy;

    public float m_screenShakeAmount = 1f;

    /// Creates a new EnemeyEntity object
    public EnemyEntity() {
    }

	public override void initialize() {
		base.initialize();
		m_renderer.sortingOrder = m_sortOrder;
		m_renderer.sortingLayerName = "Default";
		m_renderer.transform.localScale = Vector3.one;
		m_facePlayerOnDeath = true;
		m_deathSound = "DefeatEnemy";
		m_spawnsPickups = true;
		// By default OnDeath ends by destroying; bomber subclasses clear this after calling
		// base.initialize.
		m_callBaseDestroy = true;
		if(m_sortingGroup) {
			m_sortingGroup.sortingOrder = m_sortOrder;
		}
	}

	/// Applies meta data to the enemy entity
    public virtual void applyMeta(string p_meta) {
		m_meta = p_meta;
	}

	/// Sets the beastiary data for the enemy
    public virtual void setBeastiaryData(string p_id, GameDataEditor.GDEBestiaryData p_bestiaryData) {
		m_bestiaryData = p_bestiaryData;
		if(m_bestiaryData != null) {
			// Marks this kind of enemy as seen in the player's saved data as soon as it is set up.
			BeastiaryState state = m_dataController.playerData.beastiaryData.getBeastiaryState(m_bestiaryData.Key);
			state.seen = true;

			if(m_damager != null) {
				m_damager.damageInfo.id = p_id;
				m_damager.damageInfo.type = EnumUtils.Parse<DamageType>(m_bestiaryData.damageType);
				m_damager.damageInfo.amount = m_bestiaryData.damageAmount;
			}
		}
	}

	/// Falls the enemy to the next floor
	public virtual void fallToNextFloor() {
		// Empty
	}

	/// Handles the entities death
    public override void OnDeath(DamageInfo p_damageInfo, Entity p_entity) {
		// Only active enemies run the death effects, so a call made after bomberDeath has cleared
		// m_active does nothing.
		if(m_active) {
			m_effectsController.ScreenShake(.75f);

			// Face the player
			if(m_facePlayerOnDeath) {
                flipToFacePlayer(false);
			}

			if(m_spawnsPickups) {
				spawnPickup();
			}

			// Track enemy defeated
			if(p_damageInfo != null && !string.IsNullOrEmpty(p_damageInfo.id) && p_damageInfo.id.Equals("flashlight") && m_bestiaryData != null) {
                m_dataController.playerData.totalEnemiesDefeated++;
				m_dailyChallengeController.OnDefeatGhost(m_bestiaryData.Key);
				m_gameHud.m_chainGauge.ReportDestroyedEntity(this);
				m_achievementController.OnEnemyDefeated();
			}

			if(m_shadow) {
				m_shadow.gameObject.SetActive(false);
			}

			// Play death sound
			if(!string.IsNullOrEmpty(m_deathSound)) {
				AudioController.Play(m_deathSound);
			}

			if(m_callBaseDestroy) {
				baseDestory(p_damageInfo, p_entity);
			}
		}
	}

	/// Kills the enemy as a bomber
    protected virtual void bomberDeath(DamageInfo p_damageInfo, Entity p_entity) {
        m_lastDamage = p_damageInfo;

        // This makes any further EnemyEntity.OnDeath call a no-op while the animation plays; the
        // subclass sets it back before baseDestory.
        m_active = false;
        if (m_damager) { m_damager.active = false; }
        if (m_hitBox) { m_hitBox.active = false; }
        if (m_animator != null) { m_animator.Play("bomber-death"); }
    }

	/// Performs the enemy destroy logic
    protected void baseDestory(DamageInfo p_damageInfo, Entity p_entity) {
        // Calls Entity.OnDeath directly, skipping this class's override and the death effects it
        // has already run.
        base.OnDeath(p_damageInfo, p_entity);
    }
}
