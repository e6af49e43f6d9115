using System.Collections.Generic;
using GameDataEditor;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class TreasureTests : RunTest
{
    private readonly ITestOutputHelper m_out;
    public TreasureTests(ITestOutputHelper o) { m_out = o; }

    [Fact]
    public void ACandyTakenFromItsPedestalAppliesToTheRunAndTheMapLeadsOn()
    {
        startGame(GDEItemKeys.Room_HauntedRoom, GDEItemKeys.Room_TreasureRoom, GDEItemKeys.Room_HellRoom);
        try {
        startRun();
        gameState.queuedTreasures = new Queue<string>(new[] { GDEItemKeys.Treasure_SugarHeart, GDEItemKeys.Treasure_HolyCurse, GDEItemKeys.Treasure_SoulTaffy });
        leaveThroughTheDoor();
        runUntil(() => states.currentState == StateDefinition.GAME_UPDATE, 15f);
        int hearts = player.health.maxHealth;

        TreasurePedastal pedastal = ((TreasureRoom)game.currentRoom).m_treasurePedastals[0];
        touch(pedastal, player);
        Assert.Equal(StateDefinition.GAME_TREASURE_THINK, states.currentState);
        Assert.Equal("SUGAR HEART", hud.treasureDescriptionView.m_nameLabel.text);
        hud.treasureDescriptionView.m_treasureTakeButtonCandies.onClick.Invoke();
        runUntil(() => states.currentState == StateDefinition.GAME_EXIT_ROOM, 5f);
        Assert.Equal(new[] { GDEItemKeys.Treasure_SugarHeart }, gameState.equipedTreasures);
        Assert.Equal(hearts + 4, player.health.maxHealth);

        runUntil(() => views.getView<TransitionScreen>(ViewDefinition.TRANSITION_MAP_SCREEN) != null, 5f);
        runUntil(() => states.currentState == StateDefinition.GAME_UPDATE, 20f);
        Assert.Equal(GDEItemKeys.Room_HellRoom, gameState.currentRoom);
        Assert.Null(views.getView<TransitionScreen>(ViewDefinition.TRANSITION_MAP_SCREEN));
        } finally { m_out.WriteLine(log); }
        assertNoExceptions();
    }
}
