/*
 * Checks combat inside a started run through the RunTest helpers, reading the save, run state,
 * health and HUD afterward. The spider test registers its prefab between startGame and startRun so
 * that the run can spawn it. Pickups are built from their data key and collected with touch.
 */
using System.Linq;
using GameDataEditor;
using UnityEngine;
using Xunit;
using static GameDataEditor.GDEItemKeys;

public class CombatTests : RunTest
{
    [Fact]
    public void AGhostKilledByTheFlashlightCountsAndDropsAPickupThePlayerCollects()
    {
        startGame();
        startRun();
        // The day's challenges are replaced by a single ghost challenge, so its count can rise
        // only from this kill.
        DailyChallengeState daily = new DailyChallengeState { ghostId = "ghost", maxCount = 5 };
        save.dailyChallengeData.currentChallenges = new System.Collections.Generic.List<DailyChallengeState> { daily };
        // This is read before the kill because the save may already hold ghost defeats, and the
        // check below expects this value plus one.
        int defeated = save.beastiaryData.getBeastiaryState("ghost").defeatedCount;

        EnemyEntity ghost = game.currentRoom.spawnEntity<EnemyEntity>("ghost");
        shine(ghost);
        Assert.True(ghost.killed);
        Assert.Equal(1, daily.count);
        Assert.Equal(defeated + 1, save.beastiaryData.getBeastiaryState("ghost").defeatedCount);
        Assert.Equal(1, save.totalEnemiesDefeated);
        Assert.Equal(1, hud.m_chainGauge.currentCombo);

        // Single fails unless the kill dropped exactly one pickup.
        PickupEntity pickup = Object.FindObjectsOfType<PickupEntity>().Single();
        run(0.6f);
        // Health is lowered so the drop is taken even if it heals, since a heart stays uncollected
        // at full health, as the next test shows.
        health.currentHealth = 1;
        touch(pickup, player);
        Assert.True(pickup.killed);
    }

    private PickupEntity drop(string p_pickup)
    {
        // This spawns the prefab that the data names for the pickup key, then gives the data to
        // the entity so that its value applies.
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
        touch(drop(Pickup_mediumSoul), player);
        touch(drop(Pickup_ectoplasm), player);
        // One medium soul at 1.5 counts 7 souls in both the run and the save, and one ectoplasm at
        // 2.5 counts 2.
        Assert.Equal((7, 7, 2), (gameState.totalSoulsCollected, save.totalSoulsCollected, gameState.totalEctoplasmCollected));

        // A heart fills ceil(value x 4 x heartValue) up to the maximum; at full health it stays.
        PickupEntity heart = drop(Pickup_heart);
        touch(heart, player);
        Assert.False(heart.killed);
        health.currentHealth = 1;
        touch(heart, player);
        // Health goes from 1 to 3 because ceil(value x 4 x 0.3) is 2 here.
        Assert.Equal(3, health.currentHealth);
        health.currentHealth = health.maxHealth - 1;
        touch(drop(Pickup_heart), player);
        Assert.Equal(health.maxHealth, health.currentHealth);

        // A soul heart adds ceil(value x soulHeartValue) armor, with no cap.
        touch(drop(Pickup_soulHeart), player);
        touch(drop(Pickup_soulHeart), player);
        // Each soul heart adds ceil(value x 0.5) = 2 armor, so the two give 4.
        Assert.Equal(4, health.currentArmor);
    }

    [Fact]
    public void ASpiderSpawnedOnAWallJumpsAfterItsDelay()
    {
        startGame();
        Spider prefab = enemy<Spider>("Prefabs/Entities/Enemies/spider", typeof(Damager));
        // A child sprite with a SpriteAnimation gives the spawned spider the animator whose 'land'
        // name the wait checks.
        new GameObject("sprite", typeof(SpriteAnimation)).transform.SetParent(prefab.transform, false);
        startRun();
        Spider spider = game.currentRoom.spawnEntity<Spider>(Bestiary_spider);
        spider.applyMeta("randomJumper");
        // This fails unless 'land' plays within the longest jump delay plus two seconds.
        runUntil(() => spider.animator.currentAnimationName == "land", Spider.MAX_JUMP_DELAY + 2f);
    }

    [Fact]
    public void ThePlayerIsHurtOnlyInPlayArmorFirstAndByTheDamagesType()
    {
        startGame();
        startRun();
        EnemyEntity ghost = game.currentRoom.spawnEntity<EnemyEntity>("ghost");
        int start = health.currentHealth;
        health.currentArmor = 1;
        touch(ghost.damager, player);
        // The ghost's hit takes 2 points: the 1 armor first, then 1 health.
        Assert.Equal((0, start - 1), (health.currentArmor, health.currentHealth));
        Assert.True(health.invincible);

        // Fire hurts by the run's fire multiplier (at least 1, at most 16).
        health.invincible = false;
        gameState.fireDamageMultiplier = 2f;
        // Without this step the new fire multiplier does not reach the player.
        player.applyModifications();
        ghost.damager.damageInfo = new DamageInfo { id = "ghost", amount = 2, type = DamageType.FIRE };
        touch(ghost.damager, player);
        // A fire amount of 2 times 2 takes 4, from start - 1 down to start - 5.
        Assert.Equal(start - 5, health.currentHealth);

        // A poison body hits back, and the kill counts as the flashlight's.
        health.invincible = false;
        gameState.poisonBody = true;
        touch(ghost.damager, player);
        Assert.True(ghost.killed);
        Assert.Equal(1, hud.m_chainGauge.currentCombo);

        // Paused (not in GAME_UPDATE), nothing hurts the player.
        health.invincible = false;
        hud.m_pauseButton.onClick.Invoke();
        touch(ghost.damager, player);
        // The poison-body touch took another 4, and the paused touch took none.
        Assert.Equal(start - 9, health.currentHealth);
    }
}
