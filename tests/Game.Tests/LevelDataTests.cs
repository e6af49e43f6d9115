using Xunit;

public class LevelDataTests
{
    [Fact]
    public void EachLevelAsksMoreXpUpToTheLastProgressionRow()
    {
        LevelData levelData = new LevelData();

        // The tutorial hands a level 1 player getXpNeededForLevel(2), which has to be enough
        // to pass level 1.
        Assert.True(levelData.getXpNeededForLevel(2) > levelData.getXpNeededForLevel(1));
        for (int level = 1; level < 41; level++)
        {
            Assert.True(levelData.getXpNeededForLevel(level + 1) > levelData.getXpNeededForLevel(level));
        }

        // Levels past 40 share the Level41 row, and their requirement.
        Assert.Equal(levelData.getXpNeededForLevel(41), levelData.getXpNeededForLevel(57));
    }

    [Fact]
    public void InitializeMendsASaveOutOfRange()
    {
        LevelData levelData = new LevelData();
        levelData.level = 0;
        levelData.xp = -5;

        levelData.initialize();

        Assert.Equal(1, levelData.level);
        Assert.Equal(0, levelData.xp);
    }
}
