/*
 * Runs one play session: initializeGame creates a fresh GameState from the chosen mode and
 * starting room, charm evaluation and picked treasures fold their modifiers into that state, and
 * generateTreasuresForRun fills a queue that getNextTreasures draws from three at a time. Room,
 * player and entrance objects are built from Resources prefabs named after the current room key,
 * and createRoom has to run before createPlayer and createEntranceDoor because both read the
 * room's floor height. The door and pedestal setters record what the player is interacting with,
 * and the pedestal setter also switches the game state.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using GameDataEditor;

public class GameController : CnCController
{
    /// <summary>
    /// Length of the treasure queue built for each run; with TREASURES_PER_ROOM at 3 it covers five
    /// calls to getNextTreasures.
    /// </summary>
    public const int MAX_TREASURES = 15;
    public const int TREASURES_PER_ROOM = 3;

    public bool disableSpawning = false;

    /// <summary>
    /// Starting with an empty delegate lets these events be raised with no subscribers and no null
    /// check.
    /// </summary>
    public event Action<string> OnFlashlightChanged = delegate (string a) { };
	public event Action<string> OnRoomCreated = delegate (string a) { };

    public NPCEntity currentNPC { get; set; }

    [HideInInspector]
    public GameState.GameMode m_gameMode = GameState.GameMode.MAIN;
    [HideInInspector]
    public string m_startingRoomName = "";

    protected GameState m_gameState;
    protected Room m_currentRoom;
    protected Player m_player;
    protected Transform m_entranceDoor;
    protected ApplicationController m_appController;
    protected PrefabController m_prefabController;

    protected Door m_currentDoor = null;
    protected TreasurePedastal m_currentPedastal = null;

    public Room currentRoom
    {
        get { return m_currentRoom; }
    }

    public GameState gameState
    {
        get { return m_gameState; }
    }

    public Player player
    {
        get { return m_player; }
    }

    public Door currentDoor
    {
        get { return m_currentDoor; }
    }

    public TreasurePedastal currentPedastal
    {
        get { return m_currentPedastal; }
    }

    /// <summary>
    /// Reads gameState, so it can only be used after initializeGame has created the state.
    /// </summary>
    public FlashlightState currentFlashlight
    {
        get
        {
            return m_dataController.playerData.getFlashlightState(gameState.equipedFlashlight);
        }
    }

    #region CnCController Callbacks
    public override void initialize()
    {
        base.initialize();

        m_appController = Singleton<ApplicationController>.Instance;
        m_prefabController = m_appController.getController<PrefabController>();
    }
    #endregion

    /// <summary>
    /// A new GameState replaces any earlier one, so charm and treasure effects from a previous run
    /// are gone and must be applied again.
    /// </summary>
    public void initializeGame()
    {
        m_gameState = new GameState();

        m_gameState.gameMode = m_gameMode;
        m_gameState.currentRoom = m_startingRoomName;

        // Each known starting room sets a room index and a cleared count; for example, the hell
        // room starts at index 2 with one room cleared. A name that matches none of the keys keeps
        // whatever the GameState constructor set.
        if (m_gameState.currentRoom.Equals(GDEItemKeys.Room_HauntedRoom))
        {
            m_gameState.currentRoomIndex = 0;
            m_gameState.totalRoomsCleared = 0;
        }
        else if (m_gameState.currentRoom.Equals(GDEItemKeys.Room_HellRoom))
        {
            m_gameState.currentRoomIndex = 2;
            m_gameState.totalRoomsCleared = 1;
        }
        else if (m_gameState.currentRoom.Equals(GDEItemKeys.Room_UndeadRoom))
        {
            m_gameState.currentRoomIndex = 4;
            m_gameState.totalRoomsCleared = 2;
        }
        else if (m_gameState.currentRoom.Equals(GDEItemKeys.Room_GooeyRoom))
        {
            m_gameState.currentRoomIndex = 6;
            m_gameState.totalRoomsCleared = 3;
        }
        else if (m_gameState.currentRoom.Equals(GDEItemKeys.Room_PumpkinRoom))
        {
            m_gameState.currentRoomIndex = 8;
            m_gameState.totalRoomsCleared = 4;
        }
        else if (m_gameState.currentRoom.Equals(GDEItemKeys.Room_EvilRoom))
        {
            m_gameState.currentRoomIndex = 10;
            m_gameState.totalRoomsCleared = 5;
        }
        //Handle Challenge Room Setup
        else if (m_gameState.currentRoom.Equals(GDEItemKeys.Room_HallsOfSorrowCC))
        {
            // The challenge room gets index 11 but counts no rooms as cleared.
            m_gameState.currentRoomIndex = 11;
            m_gameState.totalRoomsCleared = 0;
        }
    }

    public void setFlashlight(string p_flashlightKey)
    {
        // The choice is stored on the player data as lastFlashlight, which setupStatsForFlashlight
        // later reads.
        DataController dataController = m_controller.getController<DataController>();
        PlayerData playerData = dataController.playerData;
        playerData.lastFlashlight = p_flashlightKey;

        OnFlashlightChanged(p_flashlightKey);
    }

    /// <summary>
    /// Reads hasDiscoveryCharm, candiesPercent and cursesPercent from the game state, so charms
    /// only shape the draw if setupStatsForFlashlight has already run.
    /// </summary>
    public void generateTreasuresForRun()
    {
        //First, remove any treasures that are frozen in the game
        List<GDETreasureData> allTreasures = GDEDataManager.GetAllItems<GDETreasureData>();
        allTreasures.RemoveAll(x => x.active == false);

        // Treasures whose type is neither CANDY nor CURSE land in neither list and are never
        // queued.
        List<GDETreasureData> candyTreasures = allTreasures.FindAll(x => x.treasureType.Equals("CANDY"));
        List<GDETreasureData> curseTreasures = allTreasures.FindAll(x => x.treasureType.Equals("CURSE"));

        //Remove the halo item from the pool of candy treasures if we're holding the rally point in our flashlight
        FlashlightState state = ((PlayerData)m_dataController.playerData).getFlashlightState(m_gameState.equipedFlashlight);
        if (state.charms.Contains(GDEItemKeys.Charm_rallyCharm))
        {
            Debug.Log("rally charm equipped");
            int removedItems = candyTreasures.RemoveAll(x => x.Key == GDEItemKeys.Treasure_YoloHaloBar);
            if (removedItems > 0)
            {
                Debug.LogFormat("Removed {0} item.", removedItems);
            }
        }

        //Remove the coineye item from the pool of candy treasures if we're holding the bubble gum charm in our flashlight
        if (state.charms.Contains(GDEItemKeys.Charm_bubbleGumCharm))
        {
            Debug.Log("bubble gum charm equipped");
            int removedItems = candyTreasures.RemoveAll(x => x.Key == GDEItemKeys.Treasure_MoonlitBubblegum);
            if (removedItems > 0)
            {
                Debug.LogFormat("Removed {0} item.", removedItems);
            }
        }

        if (m_gameState.hasDiscoveryCharm)
        {
            // With the discovery charm, both lists are sorted by how often each treasure has been
            // eaten, fewest first, so rarely eaten treasures are offered early; OrderBy keeps ties
            // in their original order.
            candyTreasures = candyTreasures.OrderBy(x => m_dataController.playerData.treasureData.getTreasureState(x.Key).eatenCount).ToList();
            curseTreasures = curseTreasures.OrderBy(x => m_dataController.playerData.treasureData.getTreasureState(x.Key).eatenCount).ToList();
        }
        else
        {
            //Shuffle using the Fisher-Yates shuffle 
            for (int t = 0; t < candyTreasures.Count; t++)
            {
                GDETreasureData tmp = candyTreasures[t];
                // The int overload of Range excludes its upper bound, so r lies in t..Count-1 and
                // each element is swapped with itself or a later one.
                int r = UnityEngine.Random.Range(t, candyTreasures.Count);
                candyTreasures[t] = candyTreasures[r];
                candyTreasures[r] = tmp;
            }

            for (int t = 0; t < curseTreasures.Count; t++)
            {
                GDETreasureData tmp = curseTreasures[t];
                int r = UnityEngine.Random.Range(t, curseTreasures.Count);
                curseTreasures[t] = curseTreasures[r];
                curseTreasures[r] = tmp;
            }
        }

        // The queues are used up front to back, while the source lists stay whole so they can
        // refill the queues below.
        Queue<GDETreasureData> candyQueue = new Queue<GDETreasureData>(candyTreasures);
        Queue<GDETreasureData> curseQueue = new Queue<GDETreasureData>(curseTreasures);


        m_gameState.queuedTreasures = new Queue<string>();

        for (int i = 0; i < MAX_TREASURES; i++)
        {
            // Each slot is a weighted pick where the larger of two random draws wins. With
            // candiesPercent 1 and cursesPercent 0.5, candy wins whenever its draw reaches 0.5 and
            // half the time otherwise, about 75 percent overall.
            float candyValue = UnityEngine.Random.Range(0f, m_gameState.candiesPercent);
            float curseValue = UnityEngine.Random.Range(0f, m_gameState.cursesPercent);

            //Case for when all the treasures are used up
            if (curseQueue.Count <= 0 && candyQueue.Count <= 0)
            {
                // Refilling starts again from the sorted or shuffled lists, so later slots repeat
                // treasures in the same order.
                candyQueue = new Queue<GDETreasureData>(candyTreasures);
                curseQueue = new Queue<GDETreasureData>(curseTreasures);
            }
            else if (candyValue >= curseValue && candyQueue.Count <= 0)
            {
                // Candy won the draw but its queue is empty, so curse is forced to win.
                curseValue = Mathf.Infinity;
            }
            else if (curseValue >= candyValue && curseQueue.Count <= 0)
            {
                // Likewise, an empty curse queue hands the slot to candy; on an exact tie with an
                // empty candy queue, the branch above has already chosen curse.
                candyValue = Mathf.Infinity;
            }

            if (candyValue >= curseValue)
            {
                GDETreasureData t = candyQueue.Dequeue();
                m_gameState.queuedTreasures.Enqueue(t.Key);
            }
            else
            {
                GDETreasureData t = curseQueue.Dequeue();
                m_gameState.queuedTreasures.Enqueue(t.Key);
            }
        }
    }

    /// <summary>
    /// Applies each charm in the last selected flashlight's slots to the game state in turn; the
    /// added and multiplied effects would stack a second time if this ran twice on the same state.
    /// </summary>
    public void setupStatsForFlashlight()
    {
        PlayerData playerData = m_dataController.playerData;
        FlashlightState state = playerData.getFlashlightState(playerData.lastFlashlight);

        for (int i = 0; i < state.charms.Count; i++)
        {
            evaluateCharm(state.charms[i]);
        }
    }

    public void evaluateCharm(string p_charmId)
    {
        PlayerData playerData = m_dataController.playerData;
        CharmState charmstate = playerData.charmData.getCharmState(p_charmId);

        // Charms with no stored state are skipped rather than evaluated.
        if(charmstate == null)
        {
            return;
        }

        // Stats come from the upgrade record for the charm's current level.
        GDECharmUpgradesData charm = CharmUtils.getCharmUpgradeData(charmstate.id, charmstate.level);

        //Add up all the things!
        m_gameState.startingHearts += charm.heartsModifier;
        m_gameState.startingSoulHearts += charm.soulHeartModifier;
        m_gameState.healAfterRoomAmount += charm.healAfterRoomAmount;
        m_gameState.healAfterRoom = m_gameState.healAfterRoom || charm.healAfterRoom;
        m_gameState.reviveOnDeath = m_gameState.reviveOnDeath || charm.reviveOnDeath;
        // Multipliers compound across charms, so two charms at 0.5 turn 1 into 0.25.
        m_gameState.invincibilityTimeMultiplier *= charm.invincibilityTimeMultiplier;

        m_gameState.chainDrainMultiplier *= charm.chainDrainMultiplier;
        m_gameState.heartDrainMultiplier *= charm.heartDrainMultiplier;
        // Damage multipliers add instead and are clamped to at least 0.25: 1 plus a charm's -0.9
        // gives 0.1, which becomes 0.25.
        m_gameState.fireDamageMultiplier = Mathf.Clamp(m_gameState.fireDamageMultiplier + charm.fireDamageMultiplier, 0.25f, Mathf.Infinity);
        m_gameState.poisonDamageMultiplier = Mathf.Clamp(m_gameState.poisonDamageMultiplier + charm.poisonDamageMultiplier, 0.25f, Mathf.Infinity);
        m_gameState.physicalDamageMultipler = Mathf.Clamp(m_gameState.physicalDamageMultipler + charm.physicalDamageMultiplier, 0.25f, Mathf.Infinity);
        m_gameState.projectileDamageMultiplier = Mathf.Clamp(m_gameState.projectileDamageMultiplier + charm.projectileDamageMultiplier, 0.25f, Mathf.Infinity);
        m_gameState.poisonBody = m_gameState.poisonBody || charm.poisonBody;

        m_gameState.candiesPercent *= charm.candiesPercent;
        m_gameState.cursesPercent *= charm.cursesPercent;
        m_gameState.soulRemovalAfterRoom += charm.soulRemovalAfterRoom;
        m_gameState.soulGainFromEating += charm.soulGainFromEating;
        m_gameState.dropEmberStepCount += charm.dropEmberStepCount;
        m_gameState.bubbleGumShield = m_gameState.bubbleGumShield || charm.bubbleGumShield;
        m_gameState.bubbleGumShieldHealth += charm.bubbleGumShieldHealth;

        // Discovery and shockwave are detected by charm id rather than by a field, and once set
        // they stay set.
        m_gameState.hasDiscoveryCharm = m_gameState.hasDiscoveryCharm || charm.charmId.Equals("discoveryCharm");
        m_gameState.hasShockwaveCharm = m_gameState.hasShockwaveCharm || charm.charmId.Equals("shockwaveCharm");

        m_gameState.heartValue *= charm.heartCollectedMultiplier;
        m_gameState.noDamagePercent += charm.noDamagePercentChance;

        m_gameState.flashlightsDestroyProjectiles = m_gameState.flashlightsDestroyProjectiles || charm.flashlightDestroysProjectiles;

        m_gameState.speedMultiplier *= charm.speedMultiplier;

        m_gameState.heartDropMultiplier *= charm.heartDropMultiplier;
        m_gameState.soulHeartDropMultiplier *= charm.soulHeartDropMultiplier;
        m_gameState.soulDropMultiplier *= charm.soulDropMultiplier;
        m_gameState.ectoplasmDropMultiplier *= charm.ectoplasmDropMultiplier;

        m_gameState.slippery = m_gameState.slippery || charm.slippery;

        m_gameState.gooberSpawn = m_gameState.gooberSpawn || charm.gooberSpawn;
        m_gameState.boobatSpawn = m_gameState.boobatSpawn || charm.boobatSpawn;
        m_gameState.ollySpawn = m_gameState.ollySpawn || charm.ollySpawn;

        m_gameState.sugarBombGauge = m_gameState.sugarBombGauge || charm.sugarBombGauge;
        m_gameState.candyBurstGauge = m_gameState.candyBurstGauge || charm.candyBurstGauge;

        m_gameState.ectoMeter = m_gameState.ectoMeter || charm.ectoMeter;
        m_gameState.soulMeter = m_gameState.soulMeter || charm.soulMeter;

        // Keeps the larger count rather than summing, so several charms give the highest single
        // value.
        m_gameState.enemyDestroyCount = m_gameState.enemyDestroyCount > charm.enemyDestroyCount ? m_gameState.enemyDestroyCount : charm.enemyDestroyCount;

        m_gameState.soulNumber += charm.soulNumber;
        m_gameState.ectoplasmNumber += charm.ectoplasmNumber;
        m_gameState.xpPercentBonus += charm.xpPercentBonus;
    }

    /// <summary>
    /// Applies a picked treasure's effects at once to both the player's health and the game state,
    /// then has the player reapply its modifications.
    /// </summary>
    public void addTreasure(string p_treasureId)
    {
        m_gameState.equipedTreasures.Add(p_treasureId);

        GDETreasureData data = new GDETreasureData(p_treasureId);

        // Heart modifiers are scaled by 4, so a modifier of 1 adds 4 to both maximum and current
        // health, and -1 removes 4 from each.
        m_player.health.maxHealth += data.heartsModifier * 4;
        m_player.health.currentHealth += data.heartsModifier * 4;
        m_player.health.currentArmor += data.soulHeartModifier * 4;

        if (data.healAll)
        {
            m_player.health.currentHealth = m_player.health.maxHealth;
        }

        // This is checked after healAll, so a treasure with both flags ends with no hearts.
        if (data.removeAllHearts)
        {
            m_player.health.maxHealth = 0;
            m_player.health.currentHealth = 0;
        }

        // If the player would be left with neither health nor armor, current health becomes 1 and
        // maximum becomes 4 when it has dropped to 0 or below. For example, a maximum of 4 with
        // modifier -1 falls to 0 and 0, then becomes 1 of 4.
        if (m_player.health.currentHealth <= 0 && m_player.health.currentArmor <= 0)
        {
            m_player.health.currentHealth = 1;

            if (m_player.health.maxHealth <= 0)
            {
                m_player.health.maxHealth = 4;
            }
        }

        // This catches a negative maximum that the branch above left alone, for example when armor
        // remained.
        if (m_player.health.maxHealth < 0)
        {
            m_player.health.maxHealth = 0;
        }

        m_gameState.reviveOnDeath = m_gameState.reviveOnDeath || data.reviveOnDeath;
        m_gameState.invincibilityTimeMultiplier *= data.invincibilityTimeMultiplier;
        m_gameState.soulValue *= data.soulValueMultiplier;
        m_gameState.healAfterRoom = m_gameState.healAfterRoom || data.fullHeartsAfterRoomClear;

        m_gameState.speedMultiplier *= data.speedMultiplier;

        m_gameState.chainDrainMultiplier *= data.chainDrainMultiplier;
        m_gameState.heartFillMultiplier *= data.heartFillMultiplier;
        m_gameState.heartDrainMultiplier *= data.heartDrainMultiplier;
        m_gameState.fireDamageMultiplier = Mathf.Clamp(m_gameState.fireDamageMultiplier + data.fireDamageMultiplier, 0.25f, Mathf.Infinity);
        m_gameState.poisonDamageMultiplier = Mathf.Clamp(m_gameState.poisonDamageMultiplier + data.poisonDamageMultiplier, 0.25f, Mathf.Infinity);
        m_gameState.physicalDamageMultipler = Mathf.Clamp(m_gameState.physicalDamageMultipler + data.physicalDamageMultiplier, 0.25f, Mathf.Infinity);
        m_gameState.projectileDamageMultiplier = Mathf.Clamp(m_gameState.projectileDamageMultiplier + data.projectileDamageMultiplier, 0.25f, Mathf.Infinity);
        m_gameState.poisonBody = m_gameState.poisonBody || data.poisonBody;

        m_gameState.floorHazardImmunity = m_gameState.floorHazardImmunity || data.floorHazardImmunity;
        m_gameState.bubbleGumShield = m_gameState.bubbleGumShield || data.bubbleGumShield;
        m_gameState.bubbleGumShieldHealth += data.bubbleGumShieldHealth;

        m_gameState.heartDropMultiplier *= data.heartDropMultiplier;
        m_gameState.soulHeartDropMultiplier *= data.soulHeartDropMultiplier;
        m_gameState.soulDropMultiplier *= data.soulDropMultiplier;

        m_gameState.reaperSpawn = m_gameState.reaperSpawn || data.summonReaper;
        m_gameState.fireflySpawn = m_gameState.fireflySpawn || data.summonFirefly;

        m_gameState.slippery = m_gameState.slippery || data.slippery;

        // Called last so the player reads the already updated state.
        m_player.applyModifications();
    }

    public Room createRoom()
    {
        if (m_currentRoom != null)
        {
            // Unity defers Destroy until the end of the frame, so the old and new rooms exist
            // together for the rest of this frame.
            UnityEngine.Object.Destroy(m_currentRoom.gameObject);
        }

        // The room prefab is found by appending the current room key to the Prefabs/Rooms folder
        // path.
        var prefab = UnityEngine.Resources.Load<GameObject>(string.Format("Prefabs/Rooms/{0}", m_gameState.currentRoom));
        var go = GameObject.Instantiate<GameObject>(prefab);
        go.transform.position = Vector2.zero;
        m_currentRoom = go.GetComponent<Room>();
        m_currentRoom.initialize();

        OnRoomCreated(gameState.currentRoom);

        return m_currentRoom;
    }

    public Player createPlayer()
    {
        // An existing player is reused, with only its animation and position reset for the new
        // room, while the first call loads and initializes it. Both paths place it at x -1 on the
        // current room's floor height for index 0.
        if (m_player != null)
        {
            //Reset player
            m_player.animator.Play("idle");
            m_player.position = new Vector2(-1f, m_currentRoom.getFloorYPos(0));
            m_player.setupForRoomEntrance();
        }
        else
        {
            var prefab = UnityEngine.Resources.Load<GameObject>("Prefabs/Entities/Characters/Player");
            var go = GameObject.Instantiate<GameObject>(prefab);
            go.transform.position = new Vector2(-1f, m_currentRoom.getFloorYPos(0));
            m_player = go.GetComponent<Player>();
            m_player.initialize();
        }

        return m_player;
    }

    public Transform createEntranceDoor()
    {
        if (m_entranceDoor != null)
        {
            UnityEngine.Object.Destroy(m_entranceDoor.gameObject);
        }

        // Each room key has its own entrance prefab, named Entrance_ followed by the key.
        string path = string.Format("Prefabs/Entrances/Entrance_{0}", m_gameState.currentRoom);
        var prefab = UnityEngine.Resources.Load<GameObject>(path);
        var go = UnityEngine.Object.Instantiate(prefab);
        go.transform.position = new Vector2(-1f, m_currentRoom.getFloorYPos(0));
        m_entranceDoor = go.transform;

        return m_entranceDoor;
    }

    public void makeDoorAvailable()
    {
        // Only normal rooms have a door to enable, and other room types are left as they are.
        if (m_currentRoom is NormalRoom)
        {
            ((NormalRoom)m_currentRoom).door.enable();
        }
    }

    public void setCurrentDoor(Door p_door)
    {
        m_currentDoor = p_door;
    }

    public void setCurrentPedastal(TreasurePedastal p_pedastal)
    {
        m_currentPedastal = p_pedastal;


        // The HUD is updated before the state changes, and a null pedestal is passed through to it
        // as well.
        GameHud gameHud = m_viewController.getView<GameHud>(ViewDefinition.GAME_HUD);
        gameHud.setTreasurePedastal(m_currentPedastal);
           

        // Clearing the pedestal returns to the game update state, while setting one enters the
        // treasure think state.
        if(m_currentPedastal == null)
        {
            m_stateController.changeState(StateDefinition.GAME_UPDATE);
        }
        else
        {
            m_stateController.changeState(StateDefinition.GAME_TREASURE_THINK);
        }
    }

    /// <summary>
    /// Takes the next three keys off the run's queue. Because Queue.Dequeue throws
    /// InvalidOperationException when the queue is empty, a queue of 15 covers at most five calls
    /// before it is generated again.
    /// </summary>
    public List<string> getNextTreasures()
    {
        List<string> treasures = new List<string>();

        for (int i = 0; i < TREASURES_PER_ROOM; i++)
        {
            treasures.Add(m_gameState.queuedTreasures.Dequeue());
        }

        return treasures;
    }

    public void spawnHeartFromHud()
    {
        //Don't drop while in the tutorial space
        if (!m_dataController.playerData.tutorialData.tutorialGameplayFinished)
        {
            return;
        }

        // When the player has no maximum health left, a soul heart drops instead of a heart.
        string key = GDEItemKeys.Pickup_heart;
        if (m_player.health.maxHealth <= 0)
        {
            key = GDEItemKeys.Pickup_soulHeart;
        }

        GDEPickupData pickupData = new GDEPickupData(key);
        var entity = m_currentRoom.spawnEntity<PickupEntity>(pickupData.prefab, true);
        // Unity's bool conversion on the component skips a spawn that is null or destroyed.
        if (entity)
        {
            entity.initialize();
            entity.setPickupData(pickupData);
            entity.position = new Vector2(0, 3);
            // The pickup falls from (0, 3) over 2 seconds to a random x in -1.5..1.5 and the floor
            // height of a random index from 0 to 3, since the int Range excludes 4; it idles once
            // the tween completes.
            Vector2 endPos = new Vector2(UnityEngine.Random.Range(-1.5f, 1.5f), m_currentRoom.getFloorYPos(UnityEngine.Random.Range(0, 4)));
                entity.transform.DOMove(endPos, 2).OnComplete(entity.startIdle);
        }

        
    }
}
