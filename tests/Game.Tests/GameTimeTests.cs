/*
 * Checks that GameTime advances by frame time times timeScale (one second at 0.5 gives about 0.5)
 * and that it stops while paused.
 */
using UnityEngine;
using Xunit;

public class GameTimeTests : EngineTest
{
    [Fact]
    public void GameTimeAdvancesByScaledFramesAndStopsWhilePaused()
    {
        GameTime.timeScale = 0.5f;
        run(1f);
        Assert.InRange(GameTime.time, 0.49f, 0.51f);

        GameTime.paused = true;
        run(1f);
        Assert.InRange(GameTime.time, 0.49f, 0.51f);
    }
}
