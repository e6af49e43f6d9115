/*
 * Holds an entity's health and armour and turns incoming DamageInfo into a loss. Damage is scaled
 * by type and clamped, scaled again when a projectile hits the player, absorbed by armour first
 * and then taken from health. After that, OnDeath or OnDamaged is raised. initialize must be
 * called before damage, which relies on the stored entity and game controller.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class Health : MonoBehaviour
{
    public const int MIN_DAMAGE = 1;
    public const int MAX_DAMAGE = 16;

	public bool invincible = false;

	public int currentHealth;
    public int currentArmor;
    public int maxHealth;

	/// <summary>
	/// Both events start with an empty handler so they can be raised without a null check.
	/// </summary>
	public event Action<DamageInfo, Entity> OnDamaged = (DamageInfo a, Entity b) => {};
	public event Action<DamageInfo, Entity> OnDeath = (DamageInfo a, Entity b) => {};

	/// <summary>
	/// damage indexes this dictionary directly, so a DamageType missing from it throws
	/// KeyNotFoundException.
	/// </summary>
	public Dictionary<DamageType, float> damageMultipliers = new Dictionary<DamageType, float>()
	{
		{DamageType.PHYSICAL, 1f},
		{DamageType.FIRE, 1f},
		{DamageType.POISON, 1f},
	};

    protected Entity m_entity;

	protected ApplicationController m_appController;
	protected GameController m_gameController;

    private HealthData m_healthData;

	public void initialize(Entity p_entity)
    {
        m_entity = p_entity;
        m_appController = ApplicationController.Instance;
		m_gameController = m_appController.getController<GameController> ();
    }

    public bool damage(DamageInfo p_damageInfo, Entity p_entity)
    {
		if (invincible)
		{
			return false;
		}

        if (!m_entity.canBeDamaged(p_damageInfo, p_entity))
        {
            return false;
        }

        // The cast truncates and the clamp keeps every accepted hit between 1 and 16: amount 3 at
        // multiplier 1.5 gives 4.5, stored as 4, and a multiplier of 0 still deals 1.
        int amt = (int)Mathf.Clamp(p_damageInfo.amount * damageMultipliers[p_damageInfo.type], MIN_DAMAGE, MAX_DAMAGE);

		// Only projectiles hitting the player get the game-state multiplier, and the result is
		// clamped to 1..16 again.
		if (p_entity.isProjectile && m_entity == m_gameController.player)
		{
			amt = (int)Mathf.Clamp ( amt * m_gameController.gameState.projectileDamageMultiplier, MIN_DAMAGE,MAX_DAMAGE);
		}

        // Armour soaks first and any overflow carries into health: with armour 2 and amt 3, armour
        // drops to -1, so 1 point reaches health and armour is reset to 0.
        if (currentArmor > 0)
        {
            currentArmor -= amt;
            
            if (currentArmor < 0)
            {
                amt = Mathf.Abs(currentArmor);
                currentArmor = 0;
            }
            else
            {
                amt = 0;
            }
        }

        currentHealth -= amt;

        // Health is floored at 0, and any later accepted hit at zero health raises OnDeath again.
        if (currentHealth <= 0 && currentArmor <= 0)
        {
            currentHealth = 0;
            OnDeath(p_damageInfo, p_entity);
        }
        else
        {
            OnDamaged(p_damageInfo, p_entity);
        }

        return true;
    }

    public HealthData getHealthData()
    {
        // Refreshes the cached m_healthData with the live values before returning it.
        m_healthData.currentHealth = currentHealth;
        m_healthData.currentArmor = currentArmor;
        m_healthData.maxHealth = maxHealth;

        return m_healthData;
    }
}
