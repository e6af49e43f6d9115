using System;
using System.Buffers.Binary;
using System.IO;
using UnityEngine;
using Xunit;
using static GameDataEditor.GDEItemKeys;
using static StateDefinition;

public class DeathTests : RunTest
{
    /// <summary>A ghost takes the player's last point.</summary>
    private ContinueScreen die()
    {
        health.currentArmor = 0;
        health.currentHealth = 1;
        health.invincible = false;
        touch(game.currentRoom.spawnEntity<EnemyEntity>("ghost").damager, player);
        run(0.05f);
        assertState(GAME_CONTINUE);
        runUntil(() => view<ContinueScreen>(ViewDefinition.CONTINUE) != null, 10f);
        return view<ContinueScreen>(ViewDefinition.CONTINUE);
    }

    /// <summary>On screen: active, and under no canvas group faded out.</summary>
    private static bool shown(Component p_part)
    {
        return p_part.gameObject.activeInHierarchy && Array.TrueForAll(p_part.GetComponentsInParent<CanvasGroup>(), g => g.alpha > 0f);
    }

    /// <summary>
    /// The xp info: the bar's toggle opens it and its lines fade in, each on its own group (the total's here); its exit
    /// button turns the toggle off and closes it.
    /// </summary>
    private static void openAndCloseTheXpInfo(ExperienceBar p_bar, ExperienceInfoTallyPopup p_info)
    {
        CanvasGroup total = p_info.m_totalXp.GetComponent<CanvasGroup>();
        Assert.False(shown(total));
        p_bar.m_xpInfoToggle.isOn = true;
        run(1f);
        Assert.True(shown(total));
        p_info.m_exitButton.onClick.Invoke();
        Assert.False(p_bar.m_xpInfoToggle.isOn);
        Assert.False(shown(total));
    }

    [Fact]
    public void ARewardedAdRevivesOnceThenTheRunEndsWithDoubledSoulsAndItsXp()
    {
        startGame();
        startRun();
        ContinueScreen screen = die();
        run(1f);
        // Two taps before the ad shows: one revive.
        screen.m_reviveWithRewardedAdsButton.onClick.Invoke();
        screen.m_reviveWithRewardedAdsButton.onClick.Invoke();
        runUntil(GAME_UPDATE, 15f);
        Assert.Equal(health.maxHealth, health.currentHealth);
        Assert.True(gameState.playerRevivedUsingAds);
        Assert.Equal(1, save.totalReviveAdsWatched);

        gameState.totalSoulsCollected = 500;
        gameState.totalGhostsDefeated = 3;
        gameState.totalRoomsCleared = 2;
        gameState.highestStreak = 5;
        screen = die();
        Assert.False(screen.m_reviveWithRewardedAdsButton.gameObject.activeSelf);
        runUntil(() => screen.m_doubleSoulsPopup.gameObject.activeSelf, 10f);
        run(1.1f);
        // The bar ends at level 1's 250, the xp that level 1 takes below.
        Assert.Equal(250f, screen.m_experienceBar.m_xpBar.maxValue);
        // The game over counts the run's souls, not the player's.
        Assert.Equal("500", screen.m_soulsEarnedCounter.m_soulAmountLabel.text);
        screen.m_doubleSoulsButton.onClick.Invoke();
        screen.m_doubleSoulsButton.onClick.Invoke();
        takeLevelRewards(screen.m_experienceBar);
        Assert.Equal(1000, gameState.totalSoulsCollected);
        Assert.Equal(1, save.totalDoubleSoulsAdsWatched);
        // Xp 780: souls before doubling, 10 a ghost, 100 a room, 10 a streak point; levels 1 and 2 take 250 and 500.
        Assert.Equal((3, 30), (save.levelData.level, save.levelData.xp));
        openAndCloseTheXpInfo(screen.m_experienceBar, screen.m_experienceInfoTallyPopup);
        screen.m_exitButton.onClick.Invoke();
        runUntil(FLASHLIGHT_SELECT, 5f);
        // Banked: 1200, 2 x 250 level souls, the doubled 1000; level 3's heart spirit fills in the menu.
        Assert.Equal((1, 2700), (save.totalRunsCompleted, save.souls));
        run(5f);
        Assert.Equal(1, save.heartData.heartSpirits);
    }

    [Fact]
    public void ADeathsShareHandsSharingTheTemplateDrawnOnAtThreeTimesItsSize()
    {
        startGame();
        startRun();
        ContinueScreen screen = die();
        screen.m_skipContinueButton.onClick.Invoke();
        // Game over, once its footer takes taps: the revive is hidden, and taps pass through it.
        runUntil(() => screen.m_gameOverFooter.blocksRaycasts, 5f);
        Assert.False(shown(screen.m_reviveWithRewardedAdsButton));
        Assert.Contains(screen.m_reviveWithRewardedAdsButton.GetComponentsInParent<CanvasGroup>(), g => !g.blocksRaycasts);
        takeLevelRewards(screen.m_experienceBar);
        screen.m_shareButton.onClick.Invoke();
        run(1f);
        // The PNG the share sheet takes: its width and height (big-endian, at bytes 16 and 20); the template is 200x120.
        byte[] png = File.ReadAllBytes(Path.Combine(dataPath, "cnc-screen-share.png"));
        Assert.Equal((600, 360), (BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(20))));
        Assert.Equal((0f, false), (screen.m_purchaseOverlay.alpha, screen.m_purchaseOverlay.blocksRaycasts));
    }

    [Fact]
    public void TheLastBossDefeatedShowsTheEndingThenTheRunIsBanked()
    {
        startGame(Room_EvilRoom);
        PhantomKing king = enemy<PhantomKing>("Prefabs/Entities/Enemies/phantomKing", typeof(Damager));
        king.m_blueLaserPrefab = laser("blueLaser");
        king.m_redLaserPrefab = laser("redLaser");
        BossEntity boss = startBossRun("phantomKing", Room_EvilRoom);
        runUntil(GAME_UPDATE);
        gameState.totalSoulsCollected = 100;

        FlashlightEntity flashlight = player.GetComponentInChildren<FlashlightEntity>();
        boss.health.damage(flashlight.damager.damageInfo, flashlight);
        assertState(GAME_BOSS_DEAD);
        runUntil(() => view<EndingCutscene>(ViewDefinition.ENDING_CUTSCENE) != null, 10f);
        view<EndingCutscene>(ViewDefinition.ENDING_CUTSCENE).m_skipButton.onClick.Invoke();
        runUntil(GAME_COMPLETE, 3f);

        GameCompleteScreen screen = view<GameCompleteScreen>(ViewDefinition.GAME_COMPLETE);
        runUntil(() => screen.m_doubleSoulsPopup.gameObject.activeSelf, 5f);
        run(1.1f);
        screen.m_doubleSoulsButton.onClick.Invoke();
        screen.m_doubleSoulsButton.onClick.Invoke();
        takeLevelRewards(screen.m_experienceBar);
        Assert.Equal(1, save.totalDoubleSoulsAdsWatched);
        openAndCloseTheXpInfo(screen.m_experienceBar, screen.m_experienceInfoTallyPopup);
        screen.m_exitButton.onClick.Invoke();
        runUntil(FLASHLIGHT_SELECT, 5f);
        // 100 souls doubled; xp 600 (100 souls, five rooms) gives a level and its 250 souls.
        Assert.Equal((200, 2), (gameState.totalSoulsCollected, save.levelData.level));
        Assert.Equal((1, 1200 + 200 + 250), (save.totalRunsCompleted, save.souls));
    }
}
