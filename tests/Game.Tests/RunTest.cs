using System;
using System.IO;
using PlatformerPro;
using QuickPool;
using UnityEngine;
using Xunit;
using static GameDataEditor.GDEItemKeys;
using static StateDefinition;

/// <summary>
/// Base of the run tests. The Game scene and its prefabs are not here, so a test builds them as the scene has
/// them: objects with the game's components, given to Resources for the game's paths, pooled by the scene.
/// </summary>
public abstract class RunTest : EngineTest
{
    protected GameController game;
    protected StateController states;
    protected ViewController views;
    protected PlayerData save;
    protected PoolsManager pools;

    private readonly StringWriter m_log = new StringWriter();
    private readonly TextWriter m_console = Console.Out;

    protected RunTest() { Console.SetOut(m_log); }

    /// <summary>No run test may log an exception (from Update or a coroutine).</summary>
    public override void Dispose()
    {
        Console.SetOut(m_console);
        base.Dispose();
        Assert.DoesNotContain("Exception:", m_log.ToString());
    }

    /// <summary>What the game printed so far.</summary>
    protected string log { get { return m_log.ToString(); } }

    protected GameState gameState { get { return game.gameState; } }
    protected Player player { get { return game.player; } }
    protected Health health { get { return player.health; } }
    protected GameHud hud { get { return view<GameHud>(ViewDefinition.GAME_HUD); } }
    protected T view<T>(ViewDefinition p_view) where T : View { return views.getView<T>(p_view); }

    /// <summary>Starts the game for a returning player and builds the Game scene for the rooms.</summary>
    protected void startGame(params string[] p_rooms) { startGame(returningPlayer(), p_rooms); }

    /// <summary>Starts the game with the save (none: a new player) and builds the Game scene for the rooms.</summary>
    protected void startGame(PlayerData p_save, string[] p_rooms)
    {
        ApplicationController app = startGame(p_save);
        game = app.getController<GameController>();
        states = app.getController<StateController>();
        views = app.getController<ViewController>();
        save = app.getController<DataController>().playerData;

        // The first scene's flash is a canvas, and its blend images have their blend mode.
        EffectsController effects = app.getController<EffectsController>();
        effects.flashCanvas.gameObject.AddComponent<Canvas>();
        effects.blendImage.gameObject.AddComponent<BlendModes.BlendModeEffect>();
        effects.blendImageUnderlay.gameObject.AddComponent<BlendModes.BlendModeEffect>();

        pools = new GameObject("Pools").AddComponent<PoolsManager>();
        Player character = build<Player>("Player", null, typeof(Health), typeof(BoxCollider2D), typeof(HitBox), typeof(Character), typeof(GroundMovement_Digital),
            typeof(GroundMovement_Physics), typeof(AirMovement_Digital), typeof(AutoMoveInputController), typeof(UnitySpriteDirectionFacer));
        character.GetComponent<HitBox>().team = Team.PLAYER;
        pools.pools.Add(new Pool { prefab = character.m_floorEffectParticlePrefab.gameObject });
        Resources.addPrefab("Prefabs/Entities/Characters/Player", character.gameObject);
        Damager beam = build<Damager>(save.currentFlashlight, null, typeof(SpriteAnimation), typeof(RegularFlashlight));
        beam.team = Team.PLAYER;
        beam.damageInfo = new DamageInfo { id = "flashlight", amount = 1, type = DamageType.PHYSICAL };
        Resources.addPrefab("Prefabs/Flashlights/" + save.currentFlashlight, beam.gameObject);

        foreach ((string key, Type type) in new[] { (Pickup_smallSoul, typeof(SoulPickup)), (Pickup_mediumSoul, typeof(SoulPickup)),
            (Pickup_largeSoul, typeof(SoulPickup)), (Pickup_heart, typeof(HeartPickup)), (Pickup_soulHeart, typeof(SoulHeartPickup)),
            (Pickup_ectoplasm, typeof(EctoplasmPickup)) })
        {
            pooled<Rigidbody2D>("Prefabs/Entities/Pickups/" + key, typeof(CircleCollider2D), typeof(SpriteAnimation), type);
        }
        enemy<EnemyEntity>("Prefabs/Entities/Enemies/ghost", typeof(Damager)).GetComponent<Damager>().team = Team.ENEMY;
        enemy<GhostGift>("GhostGift");
        foreach (Type npc in new[] { typeof(Bunber), typeof(Olly), typeof(Paige), typeof(Hector) })
        {
            pooled<Transform>(npc.Name, npc);
        }

        foreach (string name in p_rooms.Length > 0 ? p_rooms : new[] { Room_HauntedRoom })
        {
            Resources.addPrefab("Prefabs/Entrances/Entrance_" + name, new GameObject("Entrance"));
            Room room = build<Room>(name, null, name == Room_TreasureRoom ? typeof(TreasureRoom) : typeof(NormalRoom));
            room.m_ceiling = null;
            for (int i = 0; i < GameController.TREASURES_PER_ROOM && room is TreasureRoom; i++)
            {
                ((TreasureRoom)room).m_treasurePedastals.Add(build<TreasurePedastal>("Pedastal", room, typeof(SpriteAnimation)));
            }
            if (room is NormalRoom normalRoom)
            {
                normalRoom.m_waves.Add(build<Wave>("Wave", room));
                normalRoom.m_destroyAmountUntilBossArrives = 40;
            }
            Resources.addPrefab("Prefabs/Rooms/" + name, room.gameObject);
        }
    }

    /// <summary>Enters a run as the level select does, until the room has started.</summary>
    protected void startRun(GameState.GameMode p_mode = GameState.GameMode.NORMAL, string p_room = "HauntedRoom")
    {
        game.setFlashlight(save.currentFlashlight);
        game.m_gameMode = p_mode;
        game.m_startingRoomName = p_room;
        states.changeState(GAME_START);
        runUntil(GAME_UPDATE);
    }

    /// <summary>A single-boss run in the room against the boss pooled under that name, until he comes in.</summary>
    protected BossEntity startBossRun(string p_boss, string p_room = "HauntedRoom")
    {
        Resources.Load<GameObject>("Prefabs/Rooms/" + p_room).GetComponent<NormalRoom>().m_bossName = p_boss;
        startRun(GameState.GameMode.SINGLE_BOSS, p_room);
        runUntil(GAME_BOSS_INCOMING, 1f);
        return ((NormalRoom)game.currentRoom).boss;
    }

    /// <summary>The player picks up a key (as a boss drops) and walks into the room's door, now open.</summary>
    protected void leaveThroughTheDoor()
    {
        Key key = new GameObject("Key", typeof(SpriteAnimation)).AddComponent<Key>();
        key.initialize();
        touch(key, player);
        game.makeDoorAvailable();
        touch(((NormalRoom)game.currentRoom).door, player);
        assertState(GAME_OPEN_DOOR);
        runUntil(GAME_EXIT_ROOM);
    }

    /// <summary>The end of run's xp tally, pressing on through each level's rewards.</summary>
    protected static void takeLevelRewards(ExperienceBar p_bar)
    {
        for (int i = 0; i < 100 && !p_bar.finished; i++)
        {
            run(0.3f);
            LevelUpRewardPopup rewards = p_bar.m_levelUpRewardPopup;
            if (rewards.m_nextButton.gameObject.activeInHierarchy) rewards.m_nextButton.onClick.Invoke();
            else if (rewards.m_finishButton.gameObject.activeInHierarchy) rewards.m_finishButton.onClick.Invoke();
        }
        Assert.True(p_bar.finished);
    }

    protected void runUntil(StateDefinition p_state, float p_seconds = 10f) { runUntil(() => states.currentState == p_state, p_seconds); }

    protected void assertState(StateDefinition p_state) { Assert.Equal(p_state, states.currentState); }

    protected static void runUntil(Func<bool> p_condition, float p_seconds)
    {
        for (float t = 0f; t < p_seconds && !p_condition(); t += 1f / 60f)
        {
            EngineLoop.Step(1f / 60f);
        }
        Assert.True(p_condition());
    }

    /// <summary>Two colliders meet: the physics tells the first object of the second's collider.</summary>
    protected static void touch(Component p_a, Component p_b)
    {
        p_a.gameObject.SendMessage("OnTriggerEnter2D", p_b.GetComponent<Collider2D>());
    }

    /// <summary>The flashlight beam reaches the entity.</summary>
    protected void shine(Entity p_entity) { touch(player.GetComponentInChildren<FlashlightEntity>().damager, p_entity); }

    private static T build<T>(string p_name, Component p_parent, params Type[] p_components) where T : Component
    {
        GameObject go = new GameObject(p_name, p_components);
        if (p_parent) go.transform.SetParent(p_parent.transform, false);
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    /// <summary>A pooled enemy of one hit point.</summary>
    protected T enemy<T>(string p_path, params Type[] p_components) where T : Entity
    {
        T enemy = pooled<T>(p_path, p_components);
        enemy.gameObject.AddComponent<BoxCollider2D>();
        enemy.gameObject.AddComponent<Health>().maxHealth = 1;
        enemy.gameObject.AddComponent<HitBox>().team = Team.ENEMY;
        return enemy;
    }

    protected T pooled<T>(string p_path, params Type[] p_components) where T : Component
    {
        T component = build<T>(Path.GetFileName(p_path), null, p_components);
        pool(p_path, component.gameObject);
        return component;
    }

    /// <summary>The scene's ghosts are the game's Ghosts, for the states that spawn them as such (the other tests' stand in).</summary>
    protected void poolGhosts()
    {
        pools.pools.RemoveAll(x => x.name == "ghost");
        enemy<Ghost>("Prefabs/Entities/Enemies/ghost", typeof(Damager));
    }

    /// <summary>A pooled laser column, its beam a child.</summary>
    protected LaserColumn laser(string p_name)
    {
        LaserColumn laser = new GameObject(p_name).AddComponent<LaserColumn>();
        new GameObject("beam", typeof(Damager)).transform.SetParent(laser.transform, false);
        pool(p_name, laser.gameObject);
        return laser;
    }

    /// <summary>The object stands for the prefab at the path, and the pool manager pools it.</summary>
    protected void pool(string p_path, GameObject p_prefab)
    {
        Resources.addPrefab(p_path, p_prefab);
        pools.pools.Add(new Pool { prefab = p_prefab });
    }
}
