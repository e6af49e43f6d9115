/*
 * Loads the game data and checks level progression lookups: an unknown data name fails to load,
 * level 3 rewards the lantern and no charm, Mollis unlocks at level 0, and level 57 resolves to
 * the Level41 row.
 */
using GameDataEditor;
using Xunit;

public class GameDataTests : EngineTest
{
    [Fact]
    public void LevelRewardsComeFromTheGameDataAndLevelsPast40ShareTheLastRow()
    {
        Assert.False(GDEDataManager.Init("no_such_data", false));
        Assert.True(GDEDataManager.Init("gde_data", false));
        Assert.Equal(32, GDEDataManager.GetAllItems<GDECharmData>().Count);

        GDELevelProgressionData level3 = PlayerUtils.getLevelProgressData(3);
        Assert.Equal(GDEItemKeys.Flashlight_FireflyLantern, level3.flashlightReward);
        Assert.Equal("none", level3.charmReward);
        Assert.Equal(3, PlayerUtils.getFlashlightUnlockLevel(GDEItemKeys.Flashlight_FireflyLantern));
        Assert.Equal(0, PlayerUtils.getFlashlightUnlockLevel(GDEItemKeys.Flashlight_MollisFlashlight));
        Assert.Equal(GDEItemKeys.LevelProgression_Level41, PlayerUtils.getLevelProgressData(57).Key);
    }
}
