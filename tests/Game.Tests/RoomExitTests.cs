using System.Linq;
using GameDataEditor;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class RoomExitTests : RunTest
{
    private readonly ITestOutputHelper m_out;
    public RoomExitTests(ITestOutputHelper o) { m_out = o; }

    [Fact]
    public void TheKeyOpensTheDoorAndTheRunGoesOnToTheTreasureRoom()
    {
        startGame(GDEItemKeys.Room_HauntedRoom, GDEItemKeys.Room_TreasureRoom);
        try {
        FlashlightState flashlight = save.getFlashlightState(save.currentFlashlight);
        flashlight.charms.Add(GDEItemKeys.Charm_rallyCharm);
        flashlight.charms.Add(GDEItemKeys.Charm_devourCharm);
        save.adsRoomExitCount = 1;
        startRun();
        gameState.totalSoulsCollected = 200;
        player.health.currentHealth = 1;
        int armor = player.health.currentArmor;

        leaveThroughTheDoor();
        Assert.Equal(1, gameState.currentRoomIndex);
        Assert.Equal(GDEItemKeys.Room_TreasureRoom, gameState.currentRoom);
        Assert.Equal(GDEItemKeys.Room_HauntedRoom, gameState.lastRoom);
        Assert.Equal(1, gameState.totalRoomsCleared);
        // The rally charm heals after the room; the devour charm eats 150 souls for a soul heart.
        Assert.Equal(player.health.maxHealth, player.health.currentHealth);
        runUntil(() => states.currentState == StateDefinition.GAME_ENTER_ROOM, 10f);
        Assert.Equal(50, gameState.totalSoulsCollected);
        Assert.Equal(armor + 4, player.health.currentArmor);
        // Every second exit shows an interstitial and starts the count again.
        Assert.Equal(0, save.adsRoomExitCount);

        runUntil(() => states.currentState == StateDefinition.GAME_UPDATE, 10f);
        Assert.IsType<TreasureRoom>(game.currentRoom);
        } finally { m_out.WriteLine(log); }
        assertNoExceptions();
    }
}
