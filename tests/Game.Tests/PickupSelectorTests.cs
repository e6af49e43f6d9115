/*
 * Loads the game data, starts a GameController and wraps each pickup definition in a
 * PickupSelector. It then draws 3000 single picks with a Mean/All Selector under a fixed seed. The
 * counts are checked against the drop weights. Then the soul, soul heart and ectoplasm multipliers
 * are set to 0, and every pick must be a heart.
 */
using System.Collections.Generic;
using GameDataEditor;
using Selectionator;
using UnityEngine;
using Xunit;

public class PickupSelectorTests : EngineTest
{
    [Fact]
    public void DropsArePickedByWeightAndTheRunsDropMultipliers()
    {
        Assert.True(GDEDataManager.Init("gde_data", false));
        GameController gameController = new GameObject("GameController").AddComponent<GameController>();
        gameController.initializeGame();
        List<PickupSelector> pickups = GDEDataManager.GetAllItems<GDEPickupData>().ConvertAll(x => new PickupSelector { data = x, gameController = gameController });
        Selector selector = new Selector(SelectionPivot.Mean, SelectionRange.All);
        // Seed 7 makes the 3000 draws repeat from run to run, so the count ranges below hold.
        Random.InitState(7);

        Dictionary<string, int> picks = new Dictionary<string, int>();
        // Small souls have a weight of 1 out of 1.55 in all, so about 3000 × 0.645 ≈ 1935 draws
        // are expected, inside the range of 1800 to 2050.
        for (int i = 0; i < 3000; i++)
        {
            string key = selector.Single(pickups).data.Key;
            // Each key's count starts at 1 on its first pick.
            picks[key] = picks.TryGetValue(key, out int count) ? count + 1 : 1;
        }

        // Small souls weigh 1 against 0.55 for all the rest together: about 65% of the drops.
        Assert.InRange(picks[GDEItemKeys.Pickup_smallSoul], 1800, 2050);
        Assert.True(picks[GDEItemKeys.Pickup_mediumSoul] > picks[GDEItemKeys.Pickup_largeSoul]);
        Assert.True(picks[GDEItemKeys.Pickup_heart] > picks[GDEItemKeys.Pickup_soulHeart]);

        // A multiplier of 0 stops a kind dropping; only hearts are left here.
        GameState gameState = gameController.gameState;
        gameState.soulDropMultiplier = 0f;
        gameState.soulHeartDropMultiplier = 0f;
        gameState.ectoplasmDropMultiplier = 0f;
        for (int i = 0; i < 50; i++)
        {
            // Each of the 50 draws must be a heart.
            Assert.Equal(GDEItemKeys.Pickup_heart, selector.Single(pickups).data.Key);
        }
    }
}
