/*
 * Runs a wave-based room. initialize prepares the door, the HUD countdown and every wave, then
 * hooks the current wave's spawners so their spawn and destroy callbacks land in OnSpawnedEntity
 * and OnDestroyedEntity. Each gameplay frame, update ticks those spawners while the tracked enemy
 * count stays within the cap. Flashlight kills drive a shared counter that advances waves,
 * refreshes the HUD, rolls a one-time gift and finally calls spawnBoss, which clears the room and
 * switches to the boss-incoming state. Boss game modes skip the waves and summon the boss
 * directly.
 */
using GameDataEditor;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using EasyMobile;
using System;

public class NormalRoom : Room {
	/// <summary>
	/// Spawners stop being ticked for the frame once more than this many active enemies are
	/// tracked, so 21 tracked enemies halts them while 20 does not.
	/// </summary>
	public const int MAX_SPAWNED_ENEMIES = 20;
	#region PROPERTIES
	[Header("Normal Room Properties")]
	[Space]
	public float m_giftSpawnChance;
	public List<Wave> m_waves;
	public string m_bossName;
	/// <summary>
	/// Flashlight kills needed before the boss arrives; also the total shown by the HUD countdown
	/// and the base of the gift threshold.
	/// </summary>
	public int m_destroyAmountUntilBossArrives;

	public Door m_door;

	/// <summary>
	/// Used instead of the m_waves entry whenever the player's tutorial gameplay isn't finished.
	/// </summary>
	public Wave tutorialWave;

	#endregion

	#region CACHE
	/// <summary>
	/// m_giftSpawnChance plus 0.1 when the player holds the gift key, computed once in initialize;
	/// e.g. 0.25 becomes 0.35.
	/// </summary>
	private float m_totalGiftSpawnChance;
	protected GameHud m_gameHud;
	#endregion

	#region CONTROLLERS
	CnCState m_currentState;
	#endregion

	#region VARIABLES
	protected int m_currentWaveIndex;
	protected Wave m_currentWave;
	protected GDEBestiaryData m_bossData;
	/// <summary>
	/// Set by spawnBoss; once true, update stops ticking spawners and spawnBoss returns at once.
	/// </summary>
	private bool m_bossSpawned;
	/// <summary>
	/// Counts only kills whose last damage id is the flashlight; drives wave advancement, the HUD
	/// countdown, the gift roll and the boss threshold.
	/// </summary>
	private int m_destroyedCount;
	private BossEntity m_boss;
	/// <summary>
	/// Armed by OnStart and cleared on the first gift roll, so at most one roll happens per room
	/// start.
	/// </summary>
	protected bool m_spawnGift;
	/// <summary>
	/// Fraction of the boss kill count at which the gift roll happens, drawn between 0.5 and 0.75
	/// in initialize.
	/// </summary>
	protected float m_giftSpawnCompletePercent;

	/// <summary>
	/// The EnemyEntity subset of m_spawnedEntities; only used for the spawn cap.
	/// </summary>
	private List<Entity> m_spawnedEnemies;
    /// <summary>
    /// Every entity reported through OnSpawnedEntity; entries leave on flashlight kills or when
    /// pruning finds them null or inactive.
    /// </summary>
    private List<Entity> m_spawnedEntities;
    /// <summary>
    /// Lets update run the spawners even when the state controller isn't in GAME_UPDATE.
    /// </summary>
    private bool m_overrideUpdatePermissions;

    public BossEntity boss
        { get { return m_boss; } }
    public Door door
        { get { return m_door; } }

	public override bool isBossSpawned
		{ get { return m_bossSpawned; } }
	#endregion

	#region PROPERTIES

	[Header("Darken/Lighten Room Props (Some rooms don't need this)")]
	public GameObject m_lightMask;

	public SpriteRenderer m_backgroundOverlay;
	public SpriteRenderer m_floorsOverlay;
	public SpriteRenderer m_floorsUnderlay;

	public int destroyedCount
	{
		get { return m_destroyedCount; }
	}

	public bool overrideUpdatePermissions
    {
		get { return m_overrideUpdatePermissions; }
		set { m_overrideUpdatePermissions = value; }
    }

    #endregion

    #region INITIALIZE
    public override void initialize()
    {
        // base.initialize must run first: it fills the controller caches used below for the HUD
        // lookup and for the tutorial check in applyCurrentWave.
        base.initialize();
        m_destroyedCount = 0;
        m_spawnedEnemies = new List<Entity>();
        m_spawnedEntities = new List<Entity>();
        m_bossSpawned = false;

        setupDoor();

        m_gameHud = m_viewController.getView<GameHud>(ViewDefinition.GAME_HUD);
        m_gameHud.setGhostCountDown(m_destroyedCount, m_destroyAmountUntilBossArrives);

        // Every wave is initialized here, and applyCurrentWave initializes the active one again
        // together with its spawners.
        for (int i = 0; i < m_waves.Count; i++)
        {
            m_waves[i].initialize(this);
        }

        m_currentWaveIndex = 0;
        applyCurrentWave();

        m_bossData = new GDEBestiaryData(m_bossName);

        // Overlays start fully transparent, black for the background and white for the floors, so
        // darkenRoom can fade them in; each overlay is optional.
        if (m_backgroundOverlay)
        {
            m_backgroundOverlay.color = new Color(0f, 0f, 0f, 0f);
        }
        if (m_floorsOverlay)
        {
            m_floorsOverlay.color = new Color(1f, 1f, 1f, 0f);
        }
        if (m_floorsUnderlay)
        {
            m_floorsUnderlay.color = new Color(1f, 1f, 1f, 0f);
        }

        // Example: with 20 kills to the boss and 0.6 drawn, the gift roll happens at the 12th
        // flashlight kill.
        m_giftSpawnCompletePercent = UnityEngine.Random.Range(.5f, .75f);

        if (m_dataController.playerData.ghostGiftData.keyObtained)
        {
            m_totalGiftSpawnChance = m_giftSpawnChance + .1f;
        }
        else
        {
            m_totalGiftSpawnChance = m_giftSpawnChance;
        }
    }

    /// <summary>
    /// Virtual so subclasses can replace the default of initializing and then disabling the door.
    /// </summary>
    protected virtual void setupDoor()
    {
        m_door.initialize();
        m_door.disable();
    }

    private void applyCurrentWave()
    {
        // On the first call m_currentWave is still null; on later calls the old wave's spawners
        // are unsubscribed so their callbacks stop reaching the room.
        if (m_currentWave != null)
        {
            for (int i = 0; i < m_currentWave.spawners.Count; i++)
            {
                m_currentWave.spawners[i].OnSpawnedEntity -= OnSpawnedEntity;
                m_currentWave.spawners[i].OnDestroyedEntity -= OnDestroyedEntity;
            }
        }

        // During the tutorial the tutorial wave is chosen regardless of m_currentWaveIndex, so
        // advancing the index reapplies the same wave.
        if (!m_dataController.playerData.tutorialData.tutorialGameplayFinished)
        {
            m_currentWave = tutorialWave;
        }
        else
        {
            m_currentWave = m_waves[m_currentWaveIndex];
        }

        m_currentWave.initialize(this);

        for (int i = 0; i < m_currentWave.spawners.Count; i++)
        {
            // Each spawner of the active wave is initialized before the room subscribes to its
            // spawn and destroy events.
            m_currentWave.spawners[i].initialize();
            m_currentWave.spawners[i].OnSpawnedEntity += OnSpawnedEntity;
            m_currentWave.spawners[i].OnDestroyedEntity += OnDestroyedEntity;
        }
    }
    #endregion

    #region LIFETIME
    /// <summary>
    /// Arms the one-time gift roll and starts the current wave; needs initialize to have set
    /// m_currentWave.
    /// </summary>
    public override void OnStart()
    {
        m_spawnGift = true;
        m_currentWave.OnWaveStart();
    }
    
    protected override void update(float p_delta)
    {
		// Spawning proceeds only with a game controller present, spawning enabled, no boss yet, a
		// state controller, and the GAME_UPDATE state unless overridden.
		if (!m_gameController)
        {
            return;
        }

        if (m_gameController.disableSpawning)
        {
            return;
        }

        if (m_bossSpawned)
        {
            return;
        }

        if (m_stateController == null)
        {
            return;
        }

        if (m_stateController.currentState != StateDefinition.GAME_UPDATE && !m_overrideUpdatePermissions)
        {
            return;
        }

        // Boss modes bypass the waves: the first eligible frame calls spawnBoss, and m_bossSpawned
        // then ends further updates.
        if (m_gameController.gameState.gameMode == GameState.GameMode.BOSS_RUSH)
        {
            spawnBoss();
            return;
        }

        if (m_gameController.gameState.gameMode == GameState.GameMode.SINGLE_BOSS)
        {
            spawnBoss();
            return;
        }

        // Destroyed or inactive enemies are dropped before the cap check, so the count reflects
        // live enemies.
        m_spawnedEnemies.RemoveAll(x => x == null || !x.m_active);
		for (int i = 0; i < m_currentWave.spawners.Count; i++)
		{
			if (m_spawnedEnemies.Count > MAX_SPAWNED_ENEMIES)
            {
				break;
			}

			m_currentWave.spawners[i].update(p_delta);
		}
	}
    #endregion

    #region HELPERS
    /// <summary>
    /// Picks a spawner uniformly among those with entities on the floor, then an entity within it,
    /// so entities aren't equally likely: with spawners holding 1 and 3 entities, the lone one is
    /// chosen half the time. Returns null when no spawner of the current wave has any.
    /// </summary>
    public Entity getRandomEntityOnFloor(int p_floor) {
		List<Spawner> possibleSpawners = new List<Spawner>();
		for (int i = 0; i < m_currentWave.spawners.Count; i++)
		{
			Spawner spawner = m_currentWave.spawners[i];
			if (spawner.m_entitiesByFloor[p_floor].Count > 0)
            {
				possibleSpawners.Add(spawner);
			}
		}

		if (possibleSpawners.Count <= 0)
        {
			return null;
		}

		int spawnerIndex = UnityEngine.Random.Range(0, possibleSpawners.Count);
		int randomIndex = UnityEngine.Random.Range(0, possibleSpawners[spawnerIndex].m_entitiesByFloor[p_floor].Count);

		return possibleSpawners[spawnerIndex].m_entitiesByFloor[p_floor][randomIndex];
	}

	/// <summary>
	/// The base call raises OnRoomSpawnedEntity before the entity joins the tracking lists.
	/// </summary>
	public override void OnSpawnedEntity(Entity p_entity)
    {
		base.OnSpawnedEntity(p_entity);
        m_spawnedEntities.Add(p_entity);

        if (p_entity is EnemyEntity)
        {
            m_spawnedEnemies.Add(p_entity);
        }
    }

	public override void OnDestroyedEntity(Entity p_entity)
    {
		base.OnDestroyedEntity(p_entity);

        // Only flashlight kills count; other deaths leave the counters and lists untouched, and
        // those entities fall out of the lists only through later null or inactive pruning.
        if (p_entity.lastDamage != null && p_entity.lastDamage.id.Equals("flashlight")) {
			m_gameController.gameState.totalGhostsDefeated++;
			m_destroyedCount++;

			// Advances at most one wave per kill, when the next wave's activation count is
			// reached; e.g. with a next-wave activation of 8, the 8th flashlight kill ends the
			// current wave and starts the next.
			if (m_waves.Count > m_currentWaveIndex + 1 && m_destroyedCount >= m_waves[m_currentWaveIndex + 1].defeatedEnemyCountActivation)
            {
				m_currentWave.OnWaveEnd();
				m_currentWaveIndex++;
				applyCurrentWave();
				m_currentWave.OnWaveStart();
			}

			m_gameHud.setGhostCountDown(m_destroyedCount, m_destroyAmountUntilBossArrives);

            // Boss and gift checks are skipped during the tutorial. When both thresholds are met
            // on the same kill, the boss spawns before the gift roll.
            if (m_destroyedCount >= m_destroyAmountUntilBossArrives && m_dataController.playerData.tutorialData.tutorialGameplayFinished)
            {
				spawnBoss();
			}

			if (m_destroyedCount >= m_destroyAmountUntilBossArrives * m_giftSpawnCompletePercent && m_spawnGift && m_dataController.playerData.tutorialData.tutorialGameplayFinished) {
				m_spawnGift = false;
				// Random.value lies between 0 and 1, so a total chance of 0.35 spawns a gift about
				// 35% of the time; the roll is used up either way.
				if (UnityEngine.Random.value <= m_totalGiftSpawnChance) {
					spawnGift();
				}
			}

			if (m_spawnedEntities.Contains(p_entity))
            {
				m_spawnedEntities.Remove(p_entity);
			}

			if (m_spawnedEnemies.Contains(p_entity))
            {
				m_spawnedEnemies.Remove(p_entity);
			}
		}
	}

	private void spawnGift()
    {
		// Taken from the pool named GhostGift without messaging, so the gift isn't added to the
		// tracking lists.
		GhostGift ghostGift = spawnUsingPrefabName<GhostGift>("GhostGift", false);
		Debug.Log("spawned gift");
	}

	/// <summary>
	/// Ends the current wave, stops floor blinking and kills every tracked non-pickup entity and
	/// projectile, then spawns the boss untracked from its bestiary prefab, plays its intro and
	/// switches to GAME_BOSS_INCOMING.
	/// </summary>
	private void spawnBoss()
    {
        if (m_bossSpawned)
        {
            return;
        }
        if (m_currentWave)
        {
            m_currentWave.OnWaveEnd();
        }
        stopFlashingOnFloors();
        destroyAllExceptPickups();
        m_bossSpawned = true;
        m_boss = spawnEntity<BossEntity>(m_bossData.prefab, false);
        m_boss.setBeastiaryData(m_bossName, m_bossData);
        m_boss.playIntro();
        m_stateController.changeState(StateDefinition.GAME_BOSS_INCOMING);
    }

    public void stopFlashingOnFloors() {
        for (int i = 0; i < m_floors.Count; i++) {
            for (int j = 0; j < m_floors[i].floors.Length; j++) {
                m_floors[i].floors[j].stopBlink();
            }
        }
    }

	/// <summary>
	/// Prunes, then fades out every remaining tracked entity and projectile; the lists aren't
	/// cleared, so entries leave only through later pruning.
	/// </summary>
	public void fadeAllSpawnedEntities()
    {
		m_spawnedEntities.RemoveAll(x => x == null || !x.isActive());
		for (int i = 0; i < m_spawnedEntities.Count; i++)
		{
			m_spawnedEntities[i].fadeOutAndDestroy();
		}

		m_projectiles.RemoveAll(x => x == null || !x.isActive());
		for (int i = 0; i < m_projectiles.Count; i++)
		{
			m_projectiles[i].fadeOutAndDestroy();
		}
	}

	/// <summary>
	/// Same pruning as fadeAllSpawnedEntities, but calls OnDeath with null arguments instead of
	/// fading.
	/// </summary>
	public void destroyAllSpawnedEntities()
    {
		m_spawnedEntities.RemoveAll(x => x == null || !x.isActive());
		for (int i = 0; i < m_spawnedEntities.Count; i++)
		{
			m_spawnedEntities[i].OnDeath(null, null);
		}

		m_projectiles.RemoveAll(x => x == null || !x.isActive());
		for (int i = 0; i < m_projectiles.Count; i++)
		{
			m_projectiles[i].OnDeath(null, null);
		}
	}

	/// <summary>
	/// Spares PickupEntity instances; every tracked projectile is still killed.
	/// </summary>
	public void destroyAllExceptPickups()
    {
		m_spawnedEntities.RemoveAll(x => x == null || !x.isActive());

		for (int i = 0; i < m_spawnedEntities.Count; i++)
        {
			if (m_spawnedEntities[i] is PickupEntity)
            {
				continue;
            }
			m_spawnedEntities[i].OnDeath(null, null);
		}

		m_projectiles.RemoveAll(x => x == null || !x.isActive());
		for (int i = 0; i < m_projectiles.Count; i++)
		{
			m_projectiles[i].OnDeath(null, null);
		}
	}

	/// <summary>
	/// Searches the scene rather than m_projectiles, so untracked projectiles are reached too, and
	/// calls destroy instead of OnDeath.
	/// </summary>
	public void destroyAllProjectilesForced()
    {
		Projectile[] projectiles = FindObjectsOfType<Projectile>();

		for (int i = 0; i < projectiles.Length; i++)
        {
			if (projectiles[i] != null && projectiles[i].isActive())
            {
				projectiles[i].destroy();
			}
		}
	}

	/// <summary>
	/// Counts all active tracked entities, pickups included, not just m_spawnedEnemies.
	/// </summary>
	public int getEnemyCount()
    {
		m_spawnedEntities.RemoveAll(x => x == null || !x.isActive());
		return m_spawnedEntities.Count;
	}

	/// <summary>
	/// Returns the live list, so callers that change it change the room's tracking.
	/// </summary>
	public List<Entity> getSpawnedEntities()
    {
		return m_spawnedEntities;
	}
	
	/// <summary>
	/// On mobile platforms, reports full progress for the achievement tied to the defeated boss's
	/// type.
	/// </summary>
	public void OnBossDestroyed(Entity p_bossEntity) {
		if (Application.isMobilePlatform) {
		    	if (p_bossEntity is GhostKing) {
		        	GameServices.ReportAchievementProgress("Imposter King Toppler", 100, null);
		    	}

		    	if (p_bossEntity is FireGhost) {
		        	GameServices.ReportAchievementProgress("Flame Snuffer", 100, null);
		    	}

				if (p_bossEntity is NecroWitch) {
					GameServices.ReportAchievementProgress("Necro Exorcist", 100, null);
				}

				if (p_bossEntity is JackOMage) {
					GameServices.ReportAchievementProgress("Pumpkin Smasher", 100, null);
				}

				if (p_bossEntity is PhantomWorm) {
					GameServices.ReportAchievementProgress("Bug Crusher", 100, null);
				}

				if (p_bossEntity is PhantomKing) {
					GameServices.ReportAchievementProgress("Curse Breaker", 100, null);
				}
			}
		}

    /// <summary>
    /// Hides the light mask, fades the background to opaque, the floor overlay to 0.6 and the
    /// underlay to 0.3 alpha over half a second with DOTween, and fades the door out; the laugh and
    /// the screen shake are optional.
    /// </summary>
    public virtual void darkenRoom(bool p_playPhantomKingLaugh = true, bool p_screenShake = true)
    {
        if (p_playPhantomKingLaugh)
        {
            AudioController.Play("PhantomKing-Laugh");
        }

        if (p_screenShake)
        {
            m_effectsController.ScreenShake(1f);
        }

        if (m_lightMask)
        {
            m_lightMask.SetActive(false);
        }

        if (m_backgroundOverlay)
        {
            m_backgroundOverlay.DOFade(1, .5f);
        }

        if (m_floorsOverlay) {
            m_floorsOverlay.DOFade(.6f, .5f);
        }

        if (m_floorsUnderlay) {
            m_floorsUnderlay.DOFade(.3f, .5f);
        }

        if (m_door)
        {
            m_door.fadeOut(.5f);
        }
    }

    /// <summary>
    /// Reverses darkenRoom: light mask back on, all overlays faded to transparent and the door
    /// faded in over half a second.
    /// </summary>
    public virtual void lightenRoom()
    {
        if (m_lightMask)
        {
            m_lightMask.SetActive(true);
        }

        if (m_backgroundOverlay)
        {
            m_backgroundOverlay.DOFade(0, .5f);
        }

        if (m_floorsOverlay)
        {
            m_floorsOverlay.DOFade(0, .5f);
        }

        if (m_floorsUnderlay)
        {
            m_floorsUnderlay.DOFade(0, .5f);
        }

        if (m_door)
        {
            m_door.fadeIn(.5f);
        }
    }
    #endregion
}
