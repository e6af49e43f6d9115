/*
 * Keeps the list of live entities, steps each one per frame while the current state allows it, and
 * clears out killed or destroyed ones by despawning them to a pool or destroying them. Entities
 * join through addEntity and leave through removeEntity or the Update sweep. onApplicationStart
 * builds one PickupSelector per pickup record, and spawnPickup draws from these to place a pickup
 * in the current room.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Diagnostics;
using Selectionator;
using GameDataEditor;

public class EntityController : CnCController
{
	public bool m_showDiagnosticUpdateLoop = false;
	public float m_refreshRate = 2f;

	/// <summary>
	/// Set in onApplicationStart, and Update does nothing until it is set.
	/// </summary>
	private bool _initialized;

    private List<Entity> entities;

	private Selector m_pickupSelector;
	private List<PickupSelector> m_pickups;

	/// <summary>
	/// Seconds gathered since the last timing report, compared with m_refreshRate.
	/// </summary>
	private float m_refreshTimer = 0f;
	private Stopwatch sw;

	#region CnCController Callbacks
	public override void initialize()
	{
		base.initialize();
		entities = new List<Entity>();

		m_refreshTimer = 0f;
		sw = new Stopwatch();
	}

	public override void onApplicationStart ()
	{
		base.onApplicationStart ();
		_initialized = true;

		m_pickupSelector = new Selector(SelectionPivot.Mean, SelectionRange.All);
		m_pickups = new List<PickupSelector>();

		List<GDEPickupData> allPickups = GDEDataManager.GetAllItems<GDEPickupData>();
		for(int i = 0; i < allPickups.Count; i++)
		{
			PickupSelector ps = new PickupSelector();
			ps.data = allPickups[i];
			ps.gameController = m_gameController;
			m_pickups.Add(ps);
		}
	}
	#endregion

	#region Entity Management
    public void addEntity(Entity p_entity)
    {
        if (!entities.Contains(p_entity))
        {
            entities.Add(p_entity);
        }
    }

    public void removeEntity(Entity p_entity)
    {
        if (entities.Contains(p_entity))
        {
            entities.Remove(p_entity);
        }
    }
	#endregion
    
    public void Update()
    {
		if(!_initialized){ return; }

		if(m_showDiagnosticUpdateLoop)
		{
			m_refreshTimer += Time.deltaTime;
			// The stopwatch only starts on the frame where the timer reaches m_refreshRate, so
			// each report times a single pass of the loop below.
			if(m_refreshTimer >= m_refreshRate)
			{
				//Reset the stopwatch
				sw.Reset();
				sw.Start();
			}
		}

		CnCState state = (CnCState)m_stateController.getState();
        // Walking backwards lets RemoveAt drop an entry without shifting any entry not yet
        // visited.
        for (int i = entities.Count-1; i > -1; i--)
        {
			//Entities destroyed elsewhere are dropped from the list
			if (entities[i] == null)
			{
				entities.RemoveAt(i);
				continue;
			}

			if(entities[i].killed)
			{
				if(QuickPool.PoolsManager.Instance == null)
				{
					GameObject.Destroy(entities[i].gameObject);
					entities.RemoveAt(i);
					continue;
				}

				// Pools are looked up by the entity's name, and with no pool the object is
				// destroyed instead.
				QuickPool.Pool pool = QuickPool.PoolsManager.Instance[entities[i].name];
				if(pool == null)
				{
					if(entities.Count >= i && entities[i] != null)
					{
						GameObject.Destroy(entities[i].gameObject);
						entities.RemoveAt(i);
						continue;
					}
					continue;
				}
				pool.Despawn(entities[i].gameObject);
				entities.RemoveAt(i);
			}
			else if(state.updateEntities)
			{
				entities[i].update(GameTime.delta);
			}
        }

		if(m_showDiagnosticUpdateLoop && m_refreshTimer >= m_refreshRate)
		{
			m_refreshTimer = 0f;
			sw.Stop();
			UnityEngine.Debug.LogFormat("Entity update loop {0} ms", sw.ElapsedMilliseconds);
		}

    }

	public void spawnPickup(Vector2 direction, Vector2 spawnPosition)
	{
		// The selector chooses one pickup record from all the PickupSelector entries built at
		// startup.
		GDEPickupData data = m_pickupSelector.Single(m_pickups).data;

		PickupEntity pickup = m_gameController.currentRoom.spawnEntity<PickupEntity>(data.prefab, true);
        // Clamping to the room bounds keeps a pickup spawned near an edge inside the room.
        pickup.position = new Vector2(Mathf.Clamp(spawnPosition.x, Room.MIN_X, Room.MAX_X), Mathf.Clamp(spawnPosition.y, Room.MIN_Y, Room.MAX_Y));
        pickup.setPickupData(data);

        if (data.Key == GDEItemKeys.Pickup_smallSoul)
        {
            // Small souls are given the direction scaled to length 5, so both (3,4) and (6,8)
            // become (3,4), while other pickups idle where they spawned.
            pickup.startMoveToPlayer(direction.normalized * 5f, false);
        }
        else
        {
            pickup.startIdle();
        }
	}
}
