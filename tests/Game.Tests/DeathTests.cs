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
        for (int i = 0; i < 200 && !screen.m_experienceBar.finished; i++)
        {
            run(0.3f);
            LevelUpRewardPopup rewards = screen.m_experienceBar.m_levelUpRewardPopup;
            if (rewards.m_nextButton.gameObject.activeInHierarchy) rewards.m_nextButton.onClick.Invoke();
            else if (rewards.m_finishButton.gameObject.activeInHierarchy) rewards.m_finishButton.onClick.Invoke();
        }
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
