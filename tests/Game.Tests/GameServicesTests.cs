/*
 * Checks, with the platform set to Android, that the game services report earned achievements when
 * the settings screen logs in and report a leaderboard time when a boss dies.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static StateDefinition;

public class GameServicesTests : RunTest
{
    public GameServicesTests()
    {
        // Each test runs as on Android, with logs shown so that the assertions can find the report
        // lines.
        Application.platform = RuntimePlatform.Android;
        Debug.showLogs = true;
    }

    [Fact]
    public void OnAndroidTheSettingsLoginReportsTheEarnedAchievementsAndABossRoomsFinishReportsItsTime()
    {
        startGame();
        // The 'Ghost Slayer' report asserted below rests on this total of 1000 defeated enemies.
        save.totalEnemiesDefeated = 1000;
        view<MainMenuScreen>(ViewDefinition.MAIN_MENU).GetComponentsInChildren<Button>().First(b => b.name == "m_settingsButton").onClick.Invoke();
        run(1f);
        SettingsScreen settings = view<SettingsScreen>(ViewDefinition.SETTINGS);
        Assert.Contains("GameServices: achievement 'Ghost Slayer' reported", log);
        // No quest of Hector's or Paige's is done yet.
        Assert.DoesNotContain("'Hunter's Society Recruit' reported", log);
        Assert.DoesNotContain("'Collector of Oddities' reported", log);
        Assert.True(settings.m_achievementsButton.gameObject.activeSelf && settings.m_leaderboardsButton.gameObject.activeSelf);
        settings.m_backButton.onClick.Invoke();
        run(1f);

        enemy<BossEntity>("Prefabs/Entities/Enemies/ghostKing", typeof(Damager));
        BossEntity boss = startBossRun("ghostKing");
        FlashlightEntity flashlight = player.GetComponentInChildren<FlashlightEntity>();
        boss.health.damage(flashlight.damager.damageInfo, flashlight);
        assertState(GAME_BOSS_DEAD);
        // The boss room's clear time is reported as a whole-number score.
        Assert.Matches("GameServices: score \\d+ reported on 'Halls of Sorrow: Fastest Clear Time'", log);
    }
}
