using System;
using System.Collections.Generic;
using System.IO;
using GameDataEditor;
using QuickPool;
using UnityEngine;
using Xunit;
using static GameDataEditor.GDEItemKeys;
using static StateDefinition;

/// <summary>
/// A boss's room, started as a run starts one (game, HUD, room, player), with the boss coming in at
/// once (single-boss mode). The test stands in for the game scene's pools.
/// </summary>
public abstract class BossTest : EngineTest
{
    protected ApplicationController m_app;
    protected GameController m_gameController;
    protected StateController m_stateController;
    protected PoolsManager m_pools;

    private StringWriter m_log;
    private TextWriter m_console;

    protected BossTest()
    {
        m_console = Console.Out;
        m_log = new StringWriter();
        Console.SetOut(m_log);
    }

    public override void Dispose()
    {
        Console.SetOut(m_console);
        base.Dispose();
    }

    /// <summary>Nothing the game ran threw (the engine logs what Update and coroutines throw).</summary>
    protected void assertNoExceptions()
    {
        Assert.DoesNotContain("Exception:", m_log.ToString());
    }

    protected void startRoom(string p_room)
    {
        m_app = Singleton<ApplicationController>.Instance;
        run(0.05f);
        m_gameController = m_app.getController<GameController>();
        m_stateController = m_app.getController<StateController>();

        // The game scene's pools.
        m_pools = new GameObject("Pools").AddComponent<PoolsManager>();
        foreach (GDEPickupData pickup in GDEDataManager.GetAllItems<GDEPickupData>())
        {
            addPool(pickup.prefab);
        }
        addPool(Resources.Load<GameObject>("Prefabs/Entities/Characters/Player").GetComponent<Player>().m_floorEffectParticlePrefab.gameObject);

        m_app.getController<DataController>().playerData.lastFlashlight = GDEItemKeys.Flashlight_MollisFlashlight;
        m_gameController.m_gameMode = GameState.GameMode.SINGLE_BOSS;
        m_gameController.m_startingRoomName = p_room;
        m_gameController.initializeGame();
        m_app.getController<ViewController>().open<GameHud>(ViewDefinition.GAME_HUD);
        m_gameController.createRoom();
        m_gameController.createPlayer();
    }

    protected void addPool(GameObject p_prefab)
    {
        m_pools.pools.Add(new Pool { prefab = p_prefab });
    }

    /// <summary>Runs frames until the condition holds, for at most the given seconds.</summary>
    protected void runUntil(Func<bool> p_condition, float p_seconds)
    {
        for (float t = 0f; t < p_seconds && !p_condition(); t += 1f / 60f)
        {
            EngineLoop.Step(1f / 60f);
        }
        Assert.True(p_condition());
    }

    protected static DamageInfo flashlight(int p_amount)
    {
        return new DamageInfo { id = "flashlight", amount = p_amount, type = DamageType.PHYSICAL };
    }
}

public class PhantomKingTests : BossTest
{
    [Fact]
    public void TheKingAttacksIsHurtOnlyWhenVulnerableAndHisDeathEndsTheGame()
    {
        startRoom(GDEItemKeys.Room_EvilRoom);
        GameObject prefab = new GDEBestiaryData(GDEItemKeys.Bestiary_phantomKing).prefab;
        PhantomKing kingPrefab = prefab.GetComponent<PhantomKing>();
        addPool(prefab);
        addPool(kingPrefab.m_blueLaserPrefab.gameObject);
        addPool(kingPrefab.m_redLaserPrefab.gameObject);
        addPool(kingPrefab.m_redLaserPrefab.m_projectilePrefab.gameObject);
        addPool(kingPrefab.m_phantomKingBulletPrefab.gameObject);

        m_stateController.changeState(StateDefinition.GAME_UPDATE);
        run(0.05f);
        Assert.Equal(StateDefinition.GAME_BOSS_INCOMING, m_stateController.currentState);
        PhantomKing king = (PhantomKing)((NormalRoom)m_gameController.currentRoom).boss;
        Assert.True(king.isState(PhantomKing.State.INTRO));

        runUntil(() => m_stateController.currentState == StateDefinition.GAME_UPDATE, 10f);
        Assert.True(king.finishedIntro);
        Assert.True(king.isState(PhantomKing.State.FADE_IN_AND_OUT));
        Player player = m_gameController.player;
        Assert.False(king.hitBox.damage(flashlight(1), player));

        // Columns first: red, in the two columns he is not in.
        runUntil(() => king.isState(PhantomKing.State.COLUMN_ATTACK), 2f);
        List<LaserColumn> red = king.getRedLasers();
        runUntil(() => red.TrueForAll(x => x.damager.gameObject.activeSelf), 3f);
        Assert.False(king.hitBox.damage(flashlight(1), player));

        // Then he can be hit, once.
        runUntil(() => king.isState(PhantomKing.State.VULNERABLE), 4f);
        Assert.True(red.TrueForAll(x => !x.damager.gameObject.activeSelf));
        Assert.True(king.hitBox.damage(flashlight(5), player));
        Assert.Equal(15, king.health.currentHealth);
        Assert.True(king.isState(PhantomKing.State.DAMAGED));
        Assert.False(king.hitBox.damage(flashlight(5), player));

        // Eye candy next: two volleys of four above half health.
        runUntil(() => king.isState(PhantomKing.State.EYE_CANDY_ATTACK), 4f);
        runUntil(() => king.isState(PhantomKing.State.VULNERABLE), 6f);
        Assert.Equal(8, Array.FindAll(UnityEngine.Object.FindObjectsOfType<Bullet>(), x => x.name == kingPrefab.m_phantomKingBulletPrefab.name).Length);

        // Left alone he fades away and fires blue, in his own column.
        runUntil(() => king.isState(PhantomKing.State.COLUMN_ATTACK), 5f);
        LaserColumn blue = king.getBlueLaser();
        runUntil(() => blue.damager.gameObject.activeSelf, 3f);
        Assert.True(red.TrueForAll(x => !x.damager.gameObject.activeSelf));

        // A killing hit: the game goes to GAME_BOSS_DEAD, the king breaks his curse and goes, then the
        // ending plays.
        runUntil(() => king.isState(PhantomKing.State.VULNERABLE), 5f);
        Assert.True(king.hitBox.damage(flashlight(16), player));
        Assert.True(king.isState(PhantomKing.State.DEATH));
        Assert.Equal(StateDefinition.GAME_BOSS_DEAD, m_stateController.currentState);
        ViewController views = m_app.getController<ViewController>();
        runUntil(() => king.killed, 6f);
        Assert.True(king.m_candyKing.gameObject.activeSelf);
        runUntil(() => views.getView<EndingCutscene>(ViewDefinition.ENDING_CUTSCENE) != null, 1f);
        Assert.False(((CnCState)m_stateController.getState()).updateEntities);

        // Once the ending has been seen (here skipped), the game is complete.
        views.getView<EndingCutscene>(ViewDefinition.ENDING_CUTSCENE).m_skipButton.onClick.Invoke();
        runUntil(() => m_stateController.currentState == StateDefinition.GAME_COMPLETE, 2f);
        Assert.Null(views.getView<EndingCutscene>(ViewDefinition.ENDING_CUTSCENE));
        run(2f);
        assertNoExceptions();
    }
}

public class PhantomWormTests : BossTest
{
    [Fact]
    public void TheWormLosesAPartAHitUntilItsHeadIsOpenAndItsDeathDropsTheKey()
    {
        startRoom(GDEItemKeys.Room_GooeyRoom);
        GameObject prefab = new GDEBestiaryData(GDEItemKeys.Bestiary_phantomWorm).prefab;
        PhantomWorm wormPrefab = prefab.GetComponent<PhantomWorm>();
        addPool(prefab);
        addPool(wormPrefab.m_bodyPrefab.gameObject);
        addPool(wormPrefab.m_tailPrefab.gameObject);
        addPool(wormPrefab.m_bodyPrefab.m_bullet.gameObject);
        addPool(wormPrefab.m_poisonGloopPrefab.gameObject);
        addPool(wormPrefab.keyPrefab);

        m_stateController.changeState(StateDefinition.GAME_UPDATE);
        run(0.05f);
        Assert.Equal(StateDefinition.GAME_BOSS_INCOMING, m_stateController.currentState);
        PhantomWorm worm = (PhantomWorm)((NormalRoom)m_gameController.currentRoom).boss;
        Assert.True(worm.isState(PhantomWorm.State.INTRO));
        Assert.Equal(8, worm.m_parts.Count);
        Assert.False(worm.m_parts[1].hitBox.active);

        // The first pass crosses the room; once the tail is out the worm attacks.
        runUntil(() => m_stateController.currentState == StateDefinition.GAME_UPDATE, 10f);
        Assert.True(worm.isState(PhantomWorm.State.PATH_ATTACK));
        Player player = m_gameController.player;

        for (int i = worm.m_parts.Count - 1; i > 0; i--)
        {
            runUntil(() => worm.isState(PhantomWorm.State.PATH_ATTACK), 2f);
            Assert.False(worm.head.hitBox.active);
            Assert.True(worm.m_parts[i].hitBox.damage(flashlight(1), player));
            Assert.True(worm.m_parts[i].dead);
            Assert.Equal(i, worm.health.currentHealth);
            Assert.True(worm.isState(PhantomWorm.State.DAMAGED));
            if (i > 1)
            {
                Assert.False(worm.m_parts[1].hitBox.active);
            }
        }

        // With every part gone the head is open, and it ends the worm. (Its death state freezes the
        // worm's shooting, which the worm has by then done at least once.)
        runUntil(() => worm.isState(PhantomWorm.State.PATH_ATTACK) && worm.m_shootTween != null, 15f);
        Assert.True(worm.head.hitBox.active);
        Assert.True(worm.head.hitBox.damage(flashlight(1), player));
        Assert.True(worm.isState(PhantomWorm.State.DEATH));
        Assert.Equal(StateDefinition.GAME_BOSS_DEAD, m_stateController.currentState);

        // The parts crumble, the key drops and jumps, and play comes back.
        runUntil(() => UnityEngine.Object.FindObjectOfType<Key>() != null, 6f);
        runUntil(() => m_stateController.currentState == StateDefinition.GAME_UPDATE, 6f);
        Assert.True(worm.killed);
        Assert.True(((NormalRoom)m_gameController.currentRoom).door.m_ready);
        assertNoExceptions();
    }
}

public class GhostKingTests : RunTest
{
    [Fact]
    public void TheGhostKingChargesWithHisFakesSummonsGhostsAndHisDeathLetsTheRunGoOn()
    {
        startGame(Room_HauntedRoom, Room_TreasureRoom);
        poolGhosts();
        GhostKing prefab = Resources.Load<GameObject>("Prefabs/Entities/Enemies/ghostKing").GetComponent<GhostKing>();
        pool("Prefabs/Entities/Enemies/ghostKing", prefab.gameObject);
        pool("", prefab.keyPrefab);
        GhostKing king = (GhostKing)startBossRun("ghostKing");
        Assert.True(king.isState(GhostKing.State.INTRO_STATE));
        runUntil(GAME_UPDATE);

        // His images show their floors, then charge: the fakes can't be hurt, he can, once.
        runUntil(() => king.isState(GhostKing.State.ATTACK_WITH_GHOSTS), 10f);
        shine(king.fakeGhosts[0]);
        shine(king.realGhost);
        shine(king.realGhost);
        Assert.Equal(4, king.health.currentHealth);
        run(0.1f);
        Assert.True(king.isState(GhostKing.State.GHOST_KING_DAMAGED));

        // The second charge ends in a summons: three ghosts round him, above half health.
        runUntil(() => king.isState(GhostKing.State.ATTACK_SPAWN_GHOSTS), 10f);
        runUntil(() => UnityEngine.Object.FindObjectsOfType<Ghost>().Length == 3, 3f);

        // A killing hit in the next charge: GAME_BOSS_DEAD, the ghosts go, the key drops, then play and the run go on.
        runUntil(() => king.isState(GhostKing.State.ATTACK_WITH_GHOSTS), 10f);
        player.GetComponentInChildren<FlashlightEntity>().damager.damageInfo.amount = 4;
        shine(king.realGhost);
        assertState(GAME_BOSS_DEAD);
        Assert.True(king.isState(GhostKing.State.GHOST_KING_DESTROYED));
        runUntil(GAME_UPDATE, 8f);
        Assert.True(king.killed);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<Ghost>());
        touch(UnityEngine.Object.FindObjectOfType<Key>(), player);
        Door door = ((NormalRoom)game.currentRoom).door;
        player.position = door.position;
        touch(door, player);
        assertState(GAME_OPEN_DOOR);
        runUntil(GAME_ENTER_ROOM);
        runUntil(GAME_UPDATE);
        Assert.IsType<TreasureRoom>(game.currentRoom);
    }
}
