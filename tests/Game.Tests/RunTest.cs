using System;
using System.IO;
using GameDataEditor;
using QuickPool;
using UnityEngine;
using Xunit;

/// <summary>
/// Base of the run tests. The Game scene and its prefabs (rooms, the player, the flashlight, enemies,
/// pickups, pools) were made in Unity's editor and are not here, so each test builds the few it needs
/// as the scene has them: objects with the game's components, given to Resources for the paths the
/// game loads them from, and pooled by the scene's pool manager.
/// </summary>
public abstract class RunTest : EngineTest
{
    protected ApplicationController app;
    protected GameController game;
    protected StateController states;
    protected ViewController views;
    protected PlayerData save;
    protected PoolsManager pools;

    protected string log { get { return m_log.ToString(); } }
    private readonly StringWriter m_log = new StringWriter();
    private readonly TextWriter m_console = Console.Out;

    protected RunTest()
    {
        Console.SetOut(m_log);
    }

    public override void Dispose()
    {
        Console.SetOut(m_console);
        base.Dispose();
    }

    protected GameState gameState { get { return game.gameState; } }
    protected Player player { get { return game.player; } }
    protected GameHud hud { get { return views.getView<GameHud>(ViewDefinition.GAME_HUD); } }

    /// <summary>Starts the game for a returning player and builds the Game scene's content for the rooms.</summary>
    protected void startGame(params string[] p_rooms)
    {
        app = startGame(returningPlayer());
        game = app.getController<GameController>();
        states = app.getController<StateController>();
        views = app.getController<ViewController>();
        save = app.getController<DataController>().playerData;

        // The first scene's screen flash is a canvas of its own, and its blend images have their blend mode.
        EffectsController effects = app.getController<EffectsController>();
        effects.flashCanvas.gameObject.AddComponent<Canvas>();
        effects.blendImage.gameObject.AddComponent<BlendModes.BlendModeEffect>();
        effects.blendImageUnderlay.gameObject.AddComponent<BlendModes.BlendModeEffect>();
        pools = new GameObject("Pools").AddComponent<PoolsManager>();
        Player character = prefab<Player>("Prefabs/Entities/Characters/Player", typeof(Health), typeof(BoxCollider2D), typeof(PlatformerPro.Character),
            typeof(PlatformerPro.GroundMovement_Digital), typeof(PlatformerPro.GroundMovement_Physics), typeof(PlatformerPro.AirMovement_Digital),
            typeof(PlatformerPro.AutoMoveInputController), typeof(PlatformerPro.UnitySpriteDirectionFacer), typeof(HitBox));
        character.GetComponent<HitBox>().team = Team.PLAYER;
        pools.pools.Add(new Pool { prefab = character.m_floorEffectParticlePrefab.gameObject });

        Damager beam = prefab<RegularFlashlight>("Prefabs/Flashlights/" + save.currentFlashlight, typeof(SpriteAnimation), typeof(Damager)).GetComponent<Damager>();
        beam.team = Team.PLAYER;
        beam.damageInfo = new DamageInfo { id = "flashlight", amount = 1, type = DamageType.PHYSICAL };

        foreach (string pickup in new[] { GDEItemKeys.Pickup_smallSoul, GDEItemKeys.Pickup_mediumSoul, GDEItemKeys.Pickup_largeSoul })
        {
            pooled<SoulPickup>("Prefabs/Entities/Pickups/" + pickup, PICKUP);
        }
        pooled<HeartPickup>("Prefabs/Entities/Pickups/" + GDEItemKeys.Pickup_heart, PICKUP);
        pooled<SoulHeartPickup>("Prefabs/Entities/Pickups/" + GDEItemKeys.Pickup_soulHeart, PICKUP);
        pooled<EctoplasmPickup>("Prefabs/Entities/Pickups/" + GDEItemKeys.Pickup_ectoplasm, PICKUP);
        EnemyEntity ghost = pooled<EnemyEntity>("Prefabs/Entities/Enemies/ghost", typeof(Health), typeof(HitBox), typeof(BoxCollider2D), typeof(Damager));
        ghost.GetComponent<Health>().maxHealth = 1;
        ghost.GetComponent<HitBox>().team = Team.ENEMY;
        ghost.GetComponent<Damager>().team = Team.ENEMY;
        GhostGift gift = pooled<GhostGift>("GhostGift", typeof(Health), typeof(HitBox), typeof(BoxCollider2D));
        gift.GetComponent<Health>().maxHealth = 1;
        gift.GetComponent<HitBox>().team = Team.ENEMY;
        pooled<Bunber>("Bunber");
        pooled<Olly>("Olly");
        pooled<Paige>("Paige");
        pooled<Hector>("Hector");

        foreach (string name in p_rooms.Length > 0 ? p_rooms : new[] { GDEItemKeys.Room_HauntedRoom })
        {
            Resources.addPrefab("Prefabs/Entrances/Entrance_" + name, new GameObject("Entrance"));
            Room room;
            if (name == GDEItemKeys.Room_TreasureRoom)
            {
                TreasureRoom treasureRoom = build<TreasureRoom>(name);
                for (int i = 0; i < GameController.TREASURES_PER_ROOM; i++)
                {
                    TreasurePedastal pedastal = build<TreasurePedastal>("Pedastal", typeof(SpriteAnimation));
                    pedastal.transform.SetParent(treasureRoom.transform, false);
                    treasureRoom.m_treasurePedastals.Add(pedastal);
                }
                room = treasureRoom;
            }
            else
            {
                NormalRoom normalRoom = build<NormalRoom>(name);
                Wave wave = build<Wave>("Wave");
                wave.transform.SetParent(normalRoom.transform, false);
                normalRoom.m_waves.Add(wave);
                normalRoom.m_destroyAmountUntilBossArrives = 40;
                room = normalRoom;
            }
            room.m_ceiling = null;
            Resources.addPrefab("Prefabs/Rooms/" + name, room.gameObject);
        }
    }

    /// <summary>Enters a run as the level select does, and runs until the room has started.</summary>
    protected void startRun(GameState.GameMode p_mode = GameState.GameMode.NORMAL, string p_room = "HauntedRoom")
    {
        game.setFlashlight(save.currentFlashlight);
        game.m_gameMode = p_mode;
        game.m_startingRoomName = p_room;
        states.changeState(StateDefinition.GAME_START);
        runUntil(() => states.currentState == StateDefinition.GAME_UPDATE, 10f);
    }

    /// <summary>The player picks up a key (a boss drops one) and walks into the room's door, now open to it.</summary>
    protected void leaveThroughTheDoor()
    {
        Key key = new GameObject("Key", typeof(SpriteAnimation)).AddComponent<Key>();
        key.initialize();
        touch(key, player);
        game.makeDoorAvailable();
        touch(((NormalRoom)game.currentRoom).door, player);
        Assert.Equal(StateDefinition.GAME_OPEN_DOOR, states.currentState);
        runUntil(() => states.currentState == StateDefinition.GAME_EXIT_ROOM, 5f);
    }

    /// <summary>One swipe (an arrow key here): the player's action.</summary>
    protected static void swipe(KeyCode p_key)
    {
        Input.PressKey(p_key);
        EngineLoop.Step(1f / 60f);
        Input.ReleaseAll();
        EngineLoop.Step(1f / 60f);
    }

    /// <summary>Runs the end of run's xp tally, pressing on through each level's rewards as they show.</summary>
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

    /// <summary>Runs frames until the condition holds, for at most the given seconds.</summary>
    protected static void runUntil(Func<bool> p_condition, float p_seconds)
    {
        for (float t = 0f; t < p_seconds && !p_condition(); t += 1f / 60f)
        {
            EngineLoop.Step(1f / 60f);
        }
        Assert.True(p_condition());
    }

    /// <summary>Two colliders meet, as the physics engine tells both objects.</summary>
    protected static void touch(Component p_a, Component p_b)
    {
        p_a.gameObject.SendMessage("OnTriggerEnter2D", p_b.GetComponent<Collider2D>());
    }

    /// <summary>The player's flashlight beam reaches the entity.</summary>
    protected void shine(Entity p_entity)
    {
        touch(player.GetComponentInChildren<FlashlightEntity>().damager, p_entity);
    }

    /// <summary>No exception was logged (the engine logs what Update and coroutines throw).</summary>
    protected void assertNoExceptions()
    {
        Assert.DoesNotContain("Exception:", m_log.ToString());
    }

    private static readonly Type[] PICKUP = { typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(SpriteAnimation) };

    private static T build<T>(string p_name, params Type[] p_components) where T : Component
    {
        GameObject go = new GameObject(p_name, p_components);
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    private static T prefab<T>(string p_path, params Type[] p_components) where T : Component
    {
        T component = build<T>(Path.GetFileName(p_path), p_components);
        Resources.addPrefab(p_path, component.gameObject);
        return component;
    }

    protected T pooled<T>(string p_path, params Type[] p_components) where T : Component
    {
        T component = build<T>(Path.GetFileName(p_path), p_components);
        pool(p_path, component.gameObject);
        return component;
    }

    /// <summary>The object stands for the prefab at the path, and the scene's pool manager pools it.</summary>
    protected void pool(string p_path, GameObject p_prefab)
    {
        Resources.addPrefab(p_path, p_prefab);
        pools.pools.Add(new Pool { prefab = p_prefab });
    }
}
