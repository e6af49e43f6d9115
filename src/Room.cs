/*
 * Base room that runs after Unity's component setup. initialize caches controllers from the
 * ApplicationController singleton, measures the four floor heights by raycast, initializes the
 * ceiling, walls and floors, starts or pauses music depending on tutorial status, and instantiates
 * the room components prefab as a child. Spawn helpers take instances from QuickPool pools keyed
 * by name, initialize them, and optionally report them through OnSpawnedEntity, which raises
 * OnRoomSpawnedEntity; subclasses override these hooks. Unity's Update forwards GameTime.delta to
 * the virtual update, and floor queries read the cached heights.
 */
using GameDataEditor;
using System;
using System.Collections.Generic;
using UnityEngine;

public class Room : MonoBehaviour {
    #region CONSTS
    /// <summary>
    /// Y coordinates from which each floor's ray is cast downward; FLOOR_1 to FLOOR_4 map to floor
    /// indices 0 to 3.
    /// </summary>
    public const float FLOOR_1 = -2.5f;
    public const float FLOOR_2 = -1f;
    public const float FLOOR_3 = .5f;
    public const float FLOOR_4 = 2f;
    public const float MAX_X = 2.125f;
    public const float MIN_X = -2.125f;
    public const float MAX_Y = 3.125f;
    public const float MIN_Y = -2.5f;
    #endregion

    #region PROPERTIES
    [Header("Room Properties")]
    [Space]
    public string m_music;
    public string m_bossIntro;
    public string m_bossMusic;
    public float m_bossMusicDelay;

    [Space]
    public LayerMask m_tileLayer;
    #endregion

    #region VARIABLES
    //PROPERTIES un modifiable manually
    protected List<Entity> m_projectiles;
    protected GameObject m_roomComponentObject;
    /// <summary>
    /// The ray start points, in floor order, consumed by getFloorYPosRaycast.
    /// </summary>
    protected List<float> m_floorRaycastPoints;
    /// <summary>
    /// Index i holds the measured top y of floor i, filled once in initialize.
    /// </summary>
    protected List<float> m_floorHeights;
    #endregion

    #region PROPERTIES SET IN Unity.UI
    public GameObject m_roomComponents;

    public FloorSegmentEntity m_ceiling;
    public List<WallEntity> m_walls;
    public List<FloorEntity> m_floors;
    public List<FloorSegmentEntity> m_extraFloorColliders;
    #endregion

    #region CACHE
    protected ApplicationController m_appController;
    protected StateController m_stateController;
    protected GameController m_gameController;
    protected DataController m_dataController;
    protected EffectsController m_effectsController;
    protected ViewController m_viewController;

    #endregion

    #region DELEGATES
    /// <summary>
    /// Both events start with an empty delegate, so raising them without subscribers doesn't throw.
    /// </summary>
    public event Action<Entity> OnRoomSpawnedEntity = delegate (Entity a) {};
    public event Action<Entity> OnRoomDestroyedEntity = delegate (Entity a) {};
    #endregion

    #region INITIALIZE
    /// <summary>
    /// Called when the room is created
    /// </summary>
    public virtual void initialize()
    {
        // Controllers are cached first because later steps and subclasses read them, e.g.
        // m_dataController for the tutorial check.
        m_appController = Singleton<ApplicationController>.Instance;
        m_stateController = m_appController.getController<StateController>();
        m_gameController = m_appController.getController<GameController>();
        m_effectsController = m_appController.getController<EffectsController>();
        m_viewController = m_appController.getController<ViewController>();
        m_dataController = m_appController.getController<DataController>();
        m_projectiles = new List<Entity>();

        // The raycasts need the tile colliders in m_tileLayer to be present when initialize runs.
        initializeFloorHeights();

        if (m_ceiling) {
            m_ceiling.initialize();
        }

        for (int i = 0; i < m_walls.Count; i++) {
            m_walls[i].initialize();
        }

        for (int i = 0; i < m_floors.Count; i++) {
            m_floors[i].initialize();
        }

        for (int i = 0; i < m_extraFloorColliders.Count; i++) {
            m_extraFloorColliders[i].initialize();
        }

        // After the tutorial the room music plays and a paused track is resumed; during the
        // tutorial music is paused instead.
        if (m_dataController.playerData.tutorialData.tutorialGameplayFinished) {
            AudioController.PlayMusic(m_music);

            if (AudioController.IsMusicPaused())
            {
                AudioController.UnpauseMusic(1f);
            }
        }
        else
        {
            AudioController.PauseMusic(2f);
        }

        //Change effects sorting layer
        SpriteMask[] spriteMasks = transform.GetComponentsInChildren<SpriteMask>();
        // GetComponentsInChildren without an inactive flag returns only masks on active objects.
        for (int i = 0; i < spriteMasks.Length; i++)
        {
            spriteMasks[i].backSortingOrder = 80;
        }

        if (m_roomComponents)
        {
            // The instance is parented to the room at local origin; setRoomComponentActive needs
            // this instance, so m_roomComponents must be assigned before it is called.
            m_roomComponentObject = Instantiate(m_roomComponents);
            m_roomComponentObject.transform.SetParent(transform);
            m_roomComponentObject.transform.localPosition = Vector2.zero;
        }
    }

    public virtual void setRoomComponentActive(bool p_active)
    {
        m_roomComponentObject.SetActive(p_active);
    }

    /// <summary>
    /// Base rooms have no boss, so this is always false here.
    /// </summary>
    public virtual bool isBossSpawned {
        get {
            return false;
        }
    }
    #endregion

    #region LIFETIME
    public virtual void OnAwake()
    {
    }

    public virtual void OnStart()
    {
    }

    void Update()
    {
        update(GameTime.delta);
    }

    /// <summary>
    /// Called every frame. Used for managing spawning mechanics
    /// </summary>
    /// <param name="p_delta">UNITY delta time</param>
    protected virtual void update(float p_delta)
    {
    }
    #endregion

    #region HELPERS
    private void initializeFloorHeights()
    {
        m_floorRaycastPoints = new List<float>()
        {
            FLOOR_1,
            FLOOR_2,
            FLOOR_3,
            FLOOR_4
        };
        m_floorHeights = new List<float>();
       
        // One height per raycast point, so m_floorHeights ends up with four entries in floor
        // order.
        for (int i = 0; i < m_floorRaycastPoints.Count; i++)
        {
            m_floorHeights.Add(getFloorYPosRaycast(i));
        }
    }

    /// <summary>
    /// Performs a rayswitch with hardcoded point locations on walls to determine the current floor heights
    /// this is better because it allows me to change the graphics for each floor but keep the same collisions
    /// </summary>
    /// <param name="p_floor">the index of the floor</param>
    /// <returns>the floor position</returns>
    public float getFloorYPosRaycast(int p_floor)
	{
        // Casts 1.5 units down from x 0; e.g. from FLOOR_2 at -1 the ray covers y -1 to -2.5, and
        // a tile top at -1.8 returns -1.8. A miss logs the 1-based floor number and returns 0.
        RaycastHit2D hit = Physics2D.Raycast(new Vector2(0f, m_floorRaycastPoints[p_floor]), Vector2.down, 1.5f, m_tileLayer);
        if (hit.transform != null )
        {
			return hit.point.y;
        }
        else
        {
            Debug.LogWarningFormat("Could not get floor height for floor {0}", p_floor + 1);
        }
        return 0;
	}

	/// <summary>
	/// Gets the y position of the floor by hardcoded heights. The hardcoding is to prevent issues on mobile
	/// Which uses a lot of floating point operations (which are imprecise)
	/// </summary>
	/// <param name="p_floor">P floor.</param>
	public float getFloorYPos(int p_floor)
	{
		//clamp floor height between 0 bounds
		if (p_floor < 0)
		{
			
			// Out-of-range indices are clamped, e.g. -1 reads floor 0 and 7 reads floor 3.
			p_floor = 0;
		}

		//clamp floor height between upper most bounds
		if (p_floor >= m_floorHeights.Count)
		{
			p_floor = m_floorHeights.Count - 1;
		}

		return m_floorHeights[p_floor];
	}

    /// <summary>
    /// Gets the current floor Y being occupied
    /// </summary>
    /// <param name="y">The y position to check against</param>
    /// <returns>the current floor</returns>
	public int getCurrentFloor(float y)
    {
		// Each threshold sits half a unit below the next floor's height; e.g. heights -2.6, -1.1,
		// 0.4, 1.9 give floor 0 for y -1.7 and floor 1 for y -1.5.
		if (y < getFloorYPos(1) - .5f)
        {
			return 0;
		}

		if (y < getFloorYPos(2) - .5f)
        {
			return 1;
		}

		if (y < getFloorYPos(3) - .5f)
        {
			return 2;
		}

		return 3;
	}

	public virtual Vector2 getRandomPoint()
    {
        // Integer literals select the int overload with an exclusive maximum, so x is one of -2 to
        // 1 and y one of -2 to 2, whole numbers only.
        float randomX = UnityEngine.Random.Range(-2, 2);
        float randomY = UnityEngine.Random.Range(-2, 3);

        return new Vector2(randomX, randomY);
	}

    /// <summary>
    /// Gets a random floor tile. Excluding floors in the exclude floors list
    /// </summary>
    /// <param name="p_count">The direction on the random floor tile</param>
    /// <param name="exculdeFloors">The excluded floors (typically just put in the current floor here)</param>
    /// <returns>a random collection of floor tiles</returns>
    public virtual List<FloorSegmentEntity> getRandomFloorTiles(int p_count, List<int> exculdeFloors)
    {
        // At least one of the four floors must remain after exclusion, and m_floors needs four
        // entries; each tile's floor is drawn independently and the tiles chosen so far are passed
        // to the floor.
        List<int> floorIndecies = new List<int>() {
            0, 1, 2, 3
        };
        List<FloorSegmentEntity> floorEntities = new List<FloorSegmentEntity>();

        for (int i = 0; i < exculdeFloors.Count; i++)
        {
            floorIndecies.Remove(exculdeFloors[i]);
        }

        for (int i = 0; i < p_count; i++)
        {
            var floorIndex = floorIndecies[UnityEngine.Random.Range(0, floorIndecies.Count)];
            var floorEntity = m_floors[floorIndex];
            var floorTile = floorEntity.getRandomFloorSegment(floorEntities);
            floorEntities.Add(floorTile);
        }

        return floorEntities;
    }

    public virtual T spawnProjectile<T>(GameObject p_projectilePrefab, bool p_sendMessage = true) where T : Entity
    {
        // Spawns at the origin for the caller to position; only when p_sendMessage is true is the
        // projectile tracked in m_projectiles, which the room's bulk destroy and fade methods
        // walk.
        QuickPool.Pool pool = QuickPool.PoolsManager.Instance[p_projectilePrefab.name];
        if (pool == null)
        {
            Debug.LogErrorFormat("No {0} pool found.", p_projectilePrefab.name);
            return null;
        }

        GameObject obj = pool.Spawn(Vector3.zero, Quaternion.identity);
        T projectile = obj.GetComponent<T>();
        projectile.initialize();

        if (p_sendMessage)
        {
            m_projectiles.Add(projectile);
            OnSpawnedEntity(projectile);
        }

        return projectile;
    }

    public virtual T spawnEntity<T>(string p_name, bool p_sendMessage = true) where T : Entity
    {
        // The pool is keyed by the bestiary prefab's name, and an EnemyEntity also receives its
        // bestiary data under p_name.
        GDEBestiaryData bestiaryData = new GDEBestiaryData(p_name);
        QuickPool.Pool pool = QuickPool.PoolsManager.Instance[bestiaryData.prefab.name];
        if (pool == null)
        {
            Debug.LogErrorFormat("No {0} pool found.", bestiaryData.prefab.name);
            return null;
        }

        GameObject obj = pool.Spawn(Vector3.zero, Quaternion.identity);
        T entity = obj.GetComponent<T>();
        entity.initialize();

        EnemyEntity enemyEntity = entity as EnemyEntity;
        if (enemyEntity)
        {
            enemyEntity.setBeastiaryData(p_name, bestiaryData);
        }

        if (p_sendMessage)
        {
            OnSpawnedEntity(entity);
        }

        return entity;
    }

    public virtual T spawnUsingPrefabName<T>(string p_name, bool p_sendMessage = true) where T : Entity
    {
        // The pooled object's root must carry a T component, since initialize is called on the
        // GetComponent result; the same holds for every spawn helper here.
        QuickPool.Pool pool = QuickPool.PoolsManager.Instance[p_name];
        if (pool == null)
        {
            Debug.LogErrorFormat("No {0} pool found.", p_name);
            return null;
        }

        GameObject obj = pool.Spawn(Vector3.zero, Quaternion.identity);
        T entity = obj.GetComponent<T>();
        entity.initialize();

        if (p_sendMessage)
        {
            OnSpawnedEntity(entity);
        }

        return entity;
    }

    public virtual T spawnEntity<T>(T p_entityPrefab, bool p_sendMessage = true) where T : Entity
    {
        
        QuickPool.Pool pool = QuickPool.PoolsManager.Instance[p_entityPrefab.name];
        if (pool == null)
        {
            Debug.LogErrorFormat("No {0} pool found.", p_entityPrefab.name);
            return null;
        }

        GameObject obj = pool.Spawn(Vector3.zero, Quaternion.identity);
        T entity = obj.GetComponent<T>();
        entity.initialize();

        if (p_sendMessage)
        {
            OnSpawnedEntity(entity);
        }

        return entity;
    }

    public virtual T spawnEntity<T>(GameObject p_entityPrefab, bool p_sendMessage = true) where T : Entity
    {
        QuickPool.Pool pool = QuickPool.PoolsManager.Instance[p_entityPrefab.name];
        if (pool == null)
        {
            Debug.LogErrorFormat("No {0} pool found.", p_entityPrefab.name);
            return null;
        }

        GameObject obj = pool.Spawn(Vector3.zero, Quaternion.identity);
        T entity = obj.GetComponent<T>();
        entity.initialize();

        if (p_sendMessage)
        {
            OnSpawnedEntity(entity);
        }

        return entity;
    }

    public virtual Transform spawnPrefab(string p_prefabName)
    {
        // Returns the raw transform with no initialize call and no spawn message.
        QuickPool.Pool pool = QuickPool.PoolsManager.Instance[p_prefabName];
        if (pool == null)
        {
            Debug.LogErrorFormat("No {0} pool found.", p_prefabName);
            return null;
        }

        GameObject obj = pool.Spawn(Vector3.zero, Quaternion.identity);
        return obj.transform;
    }
    
    public virtual void OnPlayerRevived()
    {
        // Resumes music that is still paused when the player revives, fading over one second.
        if (AudioController.IsMusicPaused())
        {
            AudioController.UnpauseMusic(1f);
        }
    }

    /// <summary>
    /// Plays the boss intro and boss music
    /// </summary>
    public virtual void playBossMusic()
    {
        // The intro plays as a sound while the boss music starts after m_bossMusicDelay.
        AudioController.Play(m_bossIntro);
        AudioController.PlayMusic(m_bossMusic, 1f, m_bossMusicDelay);

        if (AudioController.IsMusicPaused())
        {
            AudioController.UnpauseMusic(1f);
        }
    }

    /// <summary>
    /// Doesn't currently do anything. Keeping it in-case I need it
    /// </summary>
    public virtual void OnExitRoom()
	{

	}
    #endregion

    #region MESSAGING
    public virtual void OnSpawnedEntity(Entity p_entity)
	{
        // Subclasses override this and call the base first so listeners still get the event.
        OnRoomSpawnedEntity(p_entity);
	}

	public virtual void OnDestroyedEntity(Entity p_entity)
	{
        OnRoomDestroyedEntity(p_entity);
	}
    #endregion
}
