using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A helper that follows the player. Each subclass registers its states under its own State enum
/// in initialize and switches between them with changeState; the game loop's update runs the
/// current state. The player calls spawn when the familiar appears and despawn when it should go.
/// </summary>
public class Familiar : Entity
{
	protected Dictionary<Enum, FamiliarState> m_states;
	protected Enum m_currentState;
	protected bool m_cursedFamiliar;

	public Enum currentState
	{
		get { return m_currentState; }
	}

	public override void initialize()
	{
		base.initialize();

		// Built anew on every initialize, so a reused instance can register its states again.
		m_states = new Dictionary<Enum, FamiliarState>();
		m_currentState = null;
		m_cursedFamiliar = false;
	}

	public override void update(float p_deltaTime)
	{
		base.update(p_deltaTime);

		if (m_currentState != null && m_states.ContainsKey(m_currentState))
		{
			m_states[m_currentState].update(p_deltaTime);
		}
	}

	/// <summary>
	/// Exits the old state before entering the new one. A key with no state registered is still
	/// stored, and then nothing updates.
	/// </summary>
	public virtual void changeState(Enum p_state)
	{
		if (m_currentState != null && m_states.ContainsKey(m_currentState))
		{
			m_states[m_currentState].exit();
		}

		m_currentState = p_state;

		if (m_currentState != null && m_states.ContainsKey(m_currentState))
		{
			m_states[m_currentState].enter();
		}
	}

	/// <summary>
	/// Subclasses start their spawn state here.
	/// </summary>
	public virtual void spawn()
	{
		m_active = true;
	}

	/// <summary>
	/// Subclasses play their despawn state here; a familiar without one simply goes.
	/// </summary>
	public virtual void despawn()
	{
		destroy();
	}

	/// <summary>
	/// True while the room holds live enemies or a boss. Rooms without enemy waves, such as the
	/// treasure room, never have any.
	/// </summary>
	public bool roomHasEnemies()
	{
		NormalRoom room = m_gameController.currentRoom as NormalRoom;
		if (room == null)
		{
			return false;
		}

		return room.getEnemyCount() > 0 || room.boss != null;
	}

	/// <summary>
	/// One of the room's live enemies, or its boss, at random; null when there is none.
	/// </summary>
	public Entity getRandomEnemy()
	{
		NormalRoom room = m_gameController.currentRoom as NormalRoom;
		if (room == null)
		{
			return null;
		}

		List<Entity> enemies = room.getSpawnedEntities().FindAll(x => x != null && x.m_active && x is EnemyEntity);
		if (room.boss != null && room.boss.m_active)
		{
			enemies.Add(room.boss);
		}

		if (enemies.Count == 0)
		{
			return null;
		}

		return enemies[UnityEngine.Random.Range(0, enemies.Count)];
	}
}
