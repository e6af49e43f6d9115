using GameDataEditor;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class DeathTests : RunTest
{
    private readonly ITestOutputHelper m_out;
    public DeathTests(ITestOutputHelper o) { m_out = o; }

    private ContinueScreen die()
    {
        player.health.currentArmor = 0;
        player.health.currentHealth = 1;
        player.health.invincible = false;
        touch(game.currentRoom.spawnEntity<EnemyEntity>("ghost").damager, player);
        run(0.05f);
        Assert.Equal(StateDefinition.GAME_CONTINUE, states.currentState);
        runUntil(() => views.getView<ContinueScreen>(ViewDefinition.CONTINUE) != null, 10f);
        return views.getView<ContinueScreen>(ViewDefinition.CONTINUE);
    }

    [Fact]
    public void ARewardedAdRevivesOnceThenTheRunEndsWithDoubledSoulsAndItsXp()
    {
        startGame();
        try {
        startRun();
        ContinueScreen screen = die();
        Assert.True(screen.m_reviveWithRewardedAdsButton.gameObject.activeSelf);
        run(1f);
        screen.m_reviveWithRewardedAdsButton.onClick.Invoke();
        runUntil(() => states.currentState == StateDefinition.GAME_UPDATE, 15f);
        Assert.Equal(player.health.maxHealth, player.health.currentHealth);
        Assert.True(gameState.playerRevivedUsingAds);
        Assert.Equal(1, save.totalReviveAdsWatched);

        gameState.totalSoulsCollected = 500;
        gameState.totalGhostsDefeated = 3;
        gameState.totalRoomsCleared = 2;
        gameState.highestStreak = 5;
        gameState.totalEctoplasmCollected = 5;
        screen = die();
        Assert.False(screen.m_reviveWithRewardedAdsButton.gameObject.activeSelf);
        runUntil(() => screen.m_doubleSoulsPopup.gameObject.activeSelf, 10f);
        run(1.1f);
        screen.m_doubleSoulsButton.onClick.Invoke();
        takeLevelRewards(screen.m_experienceBar);
        Assert.Equal(1000, gameState.totalSoulsCollected);
        // Xp: the souls before doubling, 10 a ghost, 100 a room, 10 a point of streak: 780. Level 1 takes
        // 250 of it and level 2 takes 500.
        Assert.Equal(3, save.levelData.level);
        Assert.Equal(30, save.levelData.xp);
        screen.m_exitButton.onClick.Invoke();
        runUntil(() => states.currentState == StateDefinition.FLASHLIGHT_SELECT, 5f);
        Assert.Equal(1, save.totalRunsCompleted);
        // Banked: 1200, two levels' 250 souls and the doubled 1000.
        Assert.Equal(2700, save.souls);
        run(5f);
        Assert.Equal(1, save.heartData.heartSpirits);
        } finally { m_out.WriteLine(log); }
        assertNoExceptions();
    }

    [Fact]
    public void TheHaloRevivesOnceWithoutTheContinueScreen()
    {
        startGame();
        startRun();
        gameState.reviveOnDeath = true;
        player.health.currentHealth = 1;
        touch(game.currentRoom.spawnEntity<EnemyEntity>("ghost").damager, player);
        run(0.05f);
        Assert.Equal(StateDefinition.GAME_CONTINUE, states.currentState);
        runUntil(() => states.currentState == StateDefinition.GAME_UPDATE, 15f);
        Assert.Null(views.getView<ContinueScreen>(ViewDefinition.CONTINUE));
        Assert.Equal(player.health.maxHealth, player.health.currentHealth);
        Assert.False(gameState.reviveOnDeath);
        Assert.False(gameState.playerRevivedUsingAds);
        assertNoExceptions();
    }
}

public class GameCompleteTests : RunTest
{
    private readonly ITestOutputHelper m_out;
    public GameCompleteTests(ITestOutputHelper o) { m_out = o; }

    /// <summary>A column of light whose beam hurts.</summary>
    private LaserColumn laser(string p_name)
    {
        LaserColumn laser = new GameObject(p_name).AddComponent<LaserColumn>();
        new GameObject("beam", typeof(Damager)).transform.SetParent(laser.transform, false);
        pool("Prefabs/Entities/Enemies/" + p_name, laser.gameObject);
        return laser;
    }

    [Fact]
    public void TheLastBossDefeatedShowsTheEndingThenTheRunIsBanked()
    {
        startGame(GDEItemKeys.Room_EvilRoom);
        PhantomKing king = pooled<PhantomKing>("Prefabs/Entities/Enemies/phantomKing", typeof(Health), typeof(HitBox), typeof(Damager));
        king.GetComponent<Health>().maxHealth = 1;
        king.m_blueLaserPrefab = laser("blueLaser");
        king.m_redLaserPrefab = laser("redLaser");
        Resources.Load<GameObject>("Prefabs/Rooms/" + GDEItemKeys.Room_EvilRoom).GetComponent<NormalRoom>().m_bossName = "phantomKing";
        try {
        startRun(GameState.GameMode.SINGLE_BOSS, GDEItemKeys.Room_EvilRoom);
        runUntil(() => states.currentState == StateDefinition.GAME_BOSS_INCOMING, 1f);
        BossEntity boss = ((NormalRoom)game.currentRoom).boss;
        runUntil(() => states.currentState == StateDefinition.GAME_UPDATE, 10f);
        gameState.totalSoulsCollected = 100;

        FlashlightEntity flashlight = player.GetComponentInChildren<FlashlightEntity>();
        boss.health.damage(flashlight.damager.damageInfo, flashlight);
        Assert.Equal(StateDefinition.GAME_BOSS_DEAD, states.currentState);
        runUntil(() => views.getView<EndingCutscene>(ViewDefinition.ENDING_CUTSCENE) != null, 10f);
        views.getView<EndingCutscene>(ViewDefinition.ENDING_CUTSCENE).m_skipButton.onClick.Invoke();
        runUntil(() => states.currentState == StateDefinition.GAME_COMPLETE, 3f);

        GameCompleteScreen screen = views.getView<GameCompleteScreen>(ViewDefinition.GAME_COMPLETE);
        runUntil(() => screen.m_doubleSoulsPopup.gameObject.activeSelf, 5f);
        run(1.1f);
        screen.m_doubleSoulsButton.onClick.Invoke();
        takeLevelRewards(screen.m_experienceBar);
        screen.m_exitButton.onClick.Invoke();
        runUntil(() => states.currentState == StateDefinition.FLASHLIGHT_SELECT, 5f);
        Assert.Equal(1, save.totalRunsCompleted);
        // 100 souls doubled; the xp of 100 souls and five rooms cleared gives a level and its 250 souls.
        Assert.Equal(200, gameState.totalSoulsCollected);
        Assert.Equal(2, save.levelData.level);
        Assert.Equal(1200 + 200 + 250, save.souls);
        } finally { m_out.WriteLine(log); }
        assertNoExceptions();
    }
}
