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

public class GhostGiftTests : RunTest
{
    private readonly ITestOutputHelper m_out;
    public GhostGiftTests(ITestOutputHelper o) { m_out = o; }

    [Fact]
    public void AGhostGiftKilledInTheRoomOpensForFiveThousandSoulsWithoutTheKey()
    {
        startGame(GDEItemKeys.Room_HauntedRoom, GDEItemKeys.Room_TreasureRoom);
        try {
        startRun();
        GhostGift gift = game.currentRoom.spawnUsingPrefabName<GhostGift>("GhostGift");
        shine(gift);
        Assert.True(gameState.hasGhostGift);
        Assert.True(hud.m_ghostGiftIcon.gameObject.activeSelf);

        leaveThroughTheDoor();
        runUntil(() => views.getView<LootBoxRewardScreen>(ViewDefinition.LOOT_BOX_REWARDS_SCREEN) != null, 10f);
        LootBoxRewardView box = views.getView<LootBoxRewardScreen>(ViewDefinition.LOOT_BOX_REWARDS_SCREEN).GetComponentInChildren<LootBoxRewardView>();
        Assert.True(box.m_isGhostGiftView);
        Assert.Equal("5,000", box.m_price.text);
        Assert.False(box.m_ghostKey.activeSelf);

        // Without the Ghost Key, the box opens only for 5000 souls.
        box.m_openButton.onClick.Invoke();
        Assert.True(box.m_openButton.gameObject.activeSelf);
        save.souls = 6000;
        box.m_openButton.onClick.Invoke();
        Assert.Equal(1000, save.souls);
        Assert.False(box.m_openButton.gameObject.activeSelf);

        // Winning the gift's high odds (40% until then) gives an epic charm.
        GDECharmData charm = box.m_charmRewardPopup.m_charmView.charmData;
        Assert.True(!save.ghostGiftData.highOddsGiftObtained || charm.rarity == "EPIC");
        Assert.True(save.charmData.getCharmState(charm.Key).purchased);

        run(2.5f);
        box.m_collectButton.onClick.Invoke();
        runUntil(() => states.currentState == StateDefinition.GAME_ENTER_ROOM, 5f);
        Assert.False(gameState.hasGhostGift);
        } finally { m_out.WriteLine(log); }
        assertNoExceptions();
    }

    [Fact]
    public void TheLuckyCharmDrawIsHalfCommonAThirdRareAndAFifthEpic()
    {
        startGame();
        Random.InitState(15);
        int[] counts = new int[3];
        for (int i = 0; i < 2000; i++)
        {
            GDECharmData charm = PlayerCharmData.getRandomCharmLucky();
            counts[System.Array.IndexOf(new[] { "COMMON", "RARE", "EPIC" }, charm.rarity)]++;
            Assert.NotEqual(GDEItemKeys.Charm_sugarBombCharm, charm.Key);
            Assert.NotEqual(GDEItemKeys.Charm_peppermintOfSouls, PlayerCharmData.getRandomEpicCharm().Key);
        }
        Assert.InRange(counts[0], 920, 1120);
        Assert.InRange(counts[1], 500, 700);
        Assert.InRange(counts[2], 300, 460);
    }
}
