using System.Linq;
using GameDataEditor;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class CombatTests : RunTest
{
    private readonly ITestOutputHelper m_out;
    public CombatTests(ITestOutputHelper o) { m_out = o; }

    [Fact]
    public void AGhostKilledByTheFlashlightCountsAndDropsAPickupThePlayerCollects()
    {
        startGame();
        startRun();
        try {
        DailyChallengeState daily = new DailyChallengeState { ghostId = "ghost", maxCount = 5 };
        save.dailyChallengeData.currentChallenges.Clear();
        save.dailyChallengeData.currentChallenges.Add(daily);
        int defeated = save.beastiaryData.getBeastiaryState("ghost").defeatedCount;

        EnemyEntity ghost = game.currentRoom.spawnEntity<EnemyEntity>("ghost");
        ghost.position = new Vector2(1f, 0f);
        shine(ghost);

        Assert.True(ghost.killed);
        Assert.Equal(1, daily.count);
        Assert.Equal(defeated + 1, save.beastiaryData.getBeastiaryState("ghost").defeatedCount);
        Assert.Equal(1, save.totalEnemiesDefeated);
        Assert.Equal(1, hud.m_chainGauge.currentCombo);
        Assert.Equal(1, gameState.highestStreak);

        PickupEntity pickup = Object.FindObjectsOfType<PickupEntity>().Single();
        run(0.6f);
        player.health.currentHealth = 1;
        touch(pickup, player);
        Assert.True(pickup.killed);
        } finally { m_out.WriteLine(log); }
        assertNoExceptions();
    }

    private PickupEntity drop(string p_pickup)
    {
        GDEPickupData data = new GDEPickupData(p_pickup);
        PickupEntity pickup = game.currentRoom.spawnEntity<PickupEntity>(data.prefab);
        pickup.setPickupData(data);
        return pickup;
    }

    [Fact]
    public void PickupsAddTheirValueTimesTheRunsMultipliers()
    {
        startGame();
        startRun();
        gameState.soulValue = 1.5f;
        gameState.ectoplasmValue = 2.5f;
        gameState.heartValue = 0.3f;
        gameState.soulHeartValue = 0.5f;

        touch(drop(GDEItemKeys.Pickup_mediumSoul), player);
        Assert.Equal(7, gameState.totalSoulsCollected);
        Assert.Equal(7, save.totalSoulsCollected);
        touch(drop(GDEItemKeys.Pickup_ectoplasm), player);
        Assert.Equal(2, gameState.totalEctoplasmCollected);

        // A heart fills ceil(value x 4 x heartValue) health up to the maximum, and stays while health is full.
        PickupEntity heart = drop(GDEItemKeys.Pickup_heart);
        touch(heart, player);
        Assert.False(heart.killed);
        player.health.currentHealth = 1;
        touch(heart, player);
        Assert.Equal(3, player.health.currentHealth);
        player.health.currentHealth = player.health.maxHealth - 1;
        touch(drop(GDEItemKeys.Pickup_heart), player);
        Assert.Equal(player.health.maxHealth, player.health.currentHealth);

        // A soul heart adds ceil(value x soulHeartValue) armor, with no cap.
        touch(drop(GDEItemKeys.Pickup_soulHeart), player);
        touch(drop(GDEItemKeys.Pickup_soulHeart), player);
        Assert.Equal(4, player.health.currentArmor);
        assertNoExceptions();
    }

    [Fact]
    public void ThePlayerIsHurtOnlyInPlayArmorFirstAndByTheDamagesType()
    {
        startGame();
        startRun();
        EnemyEntity ghost = game.currentRoom.spawnEntity<EnemyEntity>("ghost");
        Assert.Equal(DamageType.PHYSICAL, ghost.damager.damageInfo.type);
        Assert.Equal(2, ghost.damager.damageInfo.amount);
        int health = player.health.currentHealth;
        player.health.currentArmor = 1;

        touch(ghost.damager, player);
        Assert.Equal(0, player.health.currentArmor);
        Assert.Equal(health - 1, player.health.currentHealth);
        Assert.True(player.health.invincible);

        // Fire hurts by the run's fire multiplier, at least 1 and at most 16.
        player.health.invincible = false;
        gameState.fireDamageMultiplier = 2f;
        player.applyModifications();
        ghost.damager.damageInfo = new DamageInfo { id = "ghost", amount = 2, type = DamageType.FIRE };
        touch(ghost.damager, player);
        Assert.Equal(health - 5, player.health.currentHealth);

        // With a poison body the ghost that hurts the player takes a hit back, which kills as the flashlight does.
        player.health.invincible = false;
        gameState.poisonBody = true;
        touch(ghost.damager, player);
        Assert.True(ghost.killed);
        Assert.Equal(1, hud.m_chainGauge.currentCombo);
        Assert.Equal(health - 9, player.health.currentHealth);

        // Outside GAME_UPDATE (paused here) nothing hurts the player.
        player.health.invincible = false;
        hud.m_pauseButton.onClick.Invoke();
        touch(ghost.damager, player);
        Assert.Equal(health - 9, player.health.currentHealth);
        assertNoExceptions();
    }
}
