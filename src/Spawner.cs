/*
 * Spawns pooled entities at random spawn points on a timer and keeps at most m_maxCount of them
 * alive. It can also apply per-floor caps across four floors, or a rule of one entity per spawn
 * point. Each spawned entity is tracked by floor, and its preDestroyed event is hooked so that
 * counts, floor fullness and occupied points are released when it goes away. initialize must run
 * before update, spawnEntity or kill, and subscribers learn of each spawn and removal through the
 * two events.
 */
using UnityEngine;
using System.Collections.Generic;
using QuickPool;
using System.Linq;
using System;

public class Spawner : MonoBehaviour {

	/// <summary>
	/// Empty default handlers let both events be raised without a null check.
	/// </summary>
	public event Action<Entity> OnSpawnedEntity = delegate { };
	public event Action<Entity> OnDestroyedEntity = delegate { };

	public bool m_enabled;
	public bool m_neverSpawnInSamePosition;
	public string m_entityKey;
	public int m_maxCount;
	public float m_timeBetweenSpawns;
	public string m_meta;
	public List<Transform> m_spawnPoints;

	[Header("Floor Settings")]
	public bool m_usesFloorCountSettings;
	public int m_floorMaxCount;

	public List<Transform> m_floor1SpawnPoints;
	public List<Transform> m_floor2SpawnPoints;
	public List<Transform> m_floor3SpawnPoints;
	public List<Transform> m_floor4SpawnPoints;

	protected int m_currentCount;
	protected float m_timeSinceLastSpawn;
	protected List<int> m_floorCounts;
	protected List<bool> m_floorsFull;

	protected List<List<Transform>> m_floorSpawnPoints;
	protected List<bool> m_locationsFilled;

	public List<List<Entity>> m_entitiesByFloor;

	public bool m_isInBestiary = true;
	protected GameDataEditor.GDEBestiaryData m_entity;

	public virtual void initialize() {
		// Starting at the full interval makes the first eligible update spawn at once.
		m_timeSinceLastSpawn = m_timeBetweenSpawns;

		if (m_isInBestiary) {
			m_entity = new GameDataEditor.GDEBestiaryData(m_entityKey);
		}

		m_entitiesByFloor = new List<List<Entity>>();
		for (int i = 0; i < 4; i++) {
			m_entitiesByFloor.Add(new List<Entity>());
		}

		if (m_usesFloorCountSettings) {
			m_floorCounts = new List<int>();
			for (int i = 0; i < 4; i++) {
				m_floorCounts.Add(0);
			}

			m_floorsFull = new List<bool>();
			for (int i = 0; i < 4; i++) {
				m_floorsFull.Add(false);
			}

			m_floorSpawnPoints = new List<List<Transform>>();
			m_floorSpawnPoints.Add(m_floor1SpawnPoints);
			m_floorSpawnPoints.Add(m_floor2SpawnPoints);
			m_floorSpawnPoints.Add(m_floor3SpawnPoints);
			m_floorSpawnPoints.Add(m_floor4SpawnPoints);

			// A floor with no spawn points counts as full from the start, so it is never chosen.
			for (int i = 0; i < m_floorsFull.Count; ++i) {
				m_floorsFull[i] = (m_floorSpawnPoints[i].Count > 0) ? false : true;
			}
		}

		if (m_neverSpawnInSamePosition) {
			m_locationsFilled = new List<bool>();
			for (int i = 0; i < m_spawnPoints.Count; ++i) {
				m_locationsFilled.Add(false);
			}
		}
	}

	public virtual void update(float p_deltaTime) {
		if (!m_enabled) {
			return;
		}

		// While at the cap the timer stops advancing, and the last spawn had already set it to
		// zero.
		if (m_currentCount >= m_maxCount) {
			return;
		}

		m_timeSinceLastSpawn += p_deltaTime;
		if (m_timeSinceLastSpawn >= m_timeBetweenSpawns) {
			if (m_usesFloorCountSettings) {
				// When every floor is full, the timer is left past the interval, so a spawn
				// happens on the first update after a floor frees up.
				if (m_floorsFull.Any(x => x == false) == false) {
					return;
				}
			}

			if (!m_usesFloorCountSettings && m_neverSpawnInSamePosition && !m_locationsFilled.Contains(false)) {
				return;
			}

			spawnEntity();
		}
	}

	public virtual void spawnEntity() {
		if (m_isInBestiary) {
			if (m_entity == null || m_entity.prefab == null) {
				Debug.LogErrorFormat("Entity is null {0}", m_entityKey);
				return;
			}
		}

		string entityName = m_isInBestiary ? m_entity.prefab.name : m_entityKey;
		Transform spawnPoint = getSpawnPoint();
		Pool pool = PoolsManager.Instance[entityName];
		if (pool == null) {
			Debug.LogErrorFormat("Pool {0} does not exist.", entityName);
			return;
		}

		GameObject obj = pool.Spawn(spawnPoint.position, Quaternion.identity);
		if (obj == null) {
			Debug.LogErrorFormat("{0} pool returned a null object", entityName);
			return;
		}

		Transform trans = obj.transform;
		trans.name = entityName;
		trans.position = spawnPoint.position;

		Entity entity = trans.GetComponent<Entity>();
		// Hooked before initialize, so the entity's removal always reaches OnEntityDestroyed.
		entity.preDestroyed += OnEntityDestroyed;
		entity.initialize();

		if (m_isInBestiary) {
			EnemyEntity enemy = entity.GetComponent<EnemyEntity>();
			enemy.setBeastiaryData(m_entityKey, m_entity);
			enemy.applyMeta(m_meta);
		}
		if (m_usesFloorCountSettings) {
			m_floorCounts[entity.getFloor()]++;
			reevaluateFloorFullness();
		}

		m_entitiesByFloor[entity.getFloor()].Add(entity);

		m_currentCount++;
		m_timeSinceLastSpawn = 0f;

		OnSpawnedEntity(entity);
	}

	public virtual Transform getSpawnPoint() {
		Transform spawnPoint = null;
		if (m_usesFloorCountSettings) {
			// Loops until a random floor has points and room, so callers must first make sure such
			// a floor exists, as update does; a point is then drawn uniformly from that floor.
			while (spawnPoint == null) {
				int index = UnityEngine.Random.Range (0, 4);
				if (m_floorSpawnPoints[index].Count > 0 && !m_floorsFull[index]) {
					spawnPoint = m_floorSpawnPoints [index] [UnityEngine.Random.Range (0, m_floorSpawnPoints [index].Count)];
				}
			}
		} else if (m_neverSpawnInSamePosition) {
			// Same retry loop over unfilled points, and it claims the point it picks; update
			// checks beforehand that one is free.
			while (spawnPoint == null) {
				int index = UnityEngine.Random.Range(0, m_spawnPoints.Count);
				if (!m_locationsFilled[index]) {
					spawnPoint = m_spawnPoints[index];
					m_locationsFilled[index] = true;
				}
			}
		} else {
			spawnPoint = m_spawnPoints[UnityEngine.Random.Range(0, m_spawnPoints.Count)];
		}

		return spawnPoint;
	}

	public virtual void reevaluateFloorFullness() {
		for (int i = 0; i < m_floorCounts.Count; i++) {
			// For example, with m_floorMaxCount 2, a floor holding 2 entities is full and becomes
			// free again when one of them is destroyed.
			m_floorsFull[i] = (m_floorSpawnPoints[i].Count > 0 && m_floorCounts[i] < m_floorMaxCount) ? false : true;
		}
	}

	public virtual void OnEntityDestroyed(Entity p_entity) {
		p_entity.preDestroyed -= OnEntityDestroyed;
		--m_currentCount;
		if (m_usesFloorCountSettings) {
			m_floorCounts[p_entity.getFloor()]--;
			reevaluateFloorFullness();
		}
		m_entitiesByFloor[p_entity.getFloor()].Remove(p_entity);

		if (m_neverSpawnInSamePosition) {
			// Frees the point whose position exactly equals the entity's current position; if none
			// matches, no point is released.
			int spawnPointIndex = m_spawnPoints.FindIndex(x => x.position == p_entity.transform.position);
			if (spawnPointIndex >= 0) {
				m_locationsFilled[spawnPointIndex] = false;
			}
		}

		OnDestroyedEntity(p_entity);
	}

	/// <summary>
	/// Kills every tracked entity, and does nothing before initialize has built the floor lists.
	/// </summary>
	public virtual void kill() {
		if (m_entitiesByFloor == null) {
			return;
		}

		for (int i = 0; i < m_entitiesByFloor.Count; i++) {
			// Backwards, since a death removes the entity from its floor list.
			for (int j = m_entitiesByFloor[i].Count - 1; j >= 0; j--) {
				m_entitiesByFloor[i][j].OnDeath(null, null);
			}
		}
	}

}
