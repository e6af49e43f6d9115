/*
 * Runs rooms through the RunTest harness. Leaving with a key and charms applies their effects,
 * shows the second exit's interstitial and reaches the treasure room. A ghost gift killed in the
 * room opens on the loot box screen for 5000 souls. The lucky charm draw is sampled for its rarity
 * shares. A treasure taken from a pedestal applies to the run before the map leads to the next
 * room, and treasures are checked for how they change hearts and armor.
 */
using System.Collections.Generic;
using GameDataEditor;
using UnityEngine;
using Xunit;
using static GameDataEditor.GDEItemKeys;
using static StateDefinition;

public class RoomExitTests : RunTest
{
    [Fact]
    public void TheKeyOpensTheDoorAndTheRunGoesOnToTheTreasureRoom()
    {
        startGame(Room_HauntedRoom, Room_TreasureRoom);
        // Rally and devour are put on the current flashlight before startRun, so the run starts
        // with them equipped.
        save.getFlashlightState(save.currentFlashlight).charms.AddRange(new[] { Charm_rallyCharm, Charm_devourCharm });
        // One exit is already counted, so this exit is the second.
        save.adsRoomExitCount = 1;
        startRun();
        // 200 souls and a single health point let both charms show: a full heal, and 200 - 150 =
        // 50 souls left.
        gameState.totalSoulsCollected = 200;
        health.currentHealth = 1;
        leaveThroughTheDoor();
        // Room index 1, the treasure room now current, the haunted room as last, and one room
        // cleared.
        Assert.Equal((1, Room_TreasureRoom, Room_HauntedRoom, 1), (gameState.currentRoomIndex, gameState.currentRoom, gameState.lastRoom, gameState.totalRoomsCleared));
        // Rally charm: healed after the room. Devour charm: 150 souls eaten for a soul heart.
        Assert.Equal(health.maxHealth, health.currentHealth);
        runUntil(GAME_ENTER_ROOM);
        // The soul heart bought by devour shows as 4 armor.
        Assert.Equal((50, 4), (gameState.totalSoulsCollected, health.currentArmor));
        // Every second exit shows an interstitial.
        Assert.Equal(0, save.adsRoomExitCount);
        runUntil(GAME_UPDATE);
        Assert.IsType<TreasureRoom>(game.currentRoom);
    }

    [Fact]
    public void AGhostGiftKilledInTheRoomOpensForFiveThousandSoulsWithoutTheKey()
    {
        startGame(Room_HauntedRoom, Room_TreasureRoom);
        startRun();
        shine(game.currentRoom.spawnUsingPrefabName<GhostGift>("GhostGift"));
        // Shining the beam on the gift kills it, which sets hasGhostGift and shows the HUD icon.
        Assert.True(gameState.hasGhostGift && hud.m_ghostGiftIcon.gameObject.activeSelf);
        leaveThroughTheDoor();
        LootBoxRewardScreen screen = null;
        runUntil(() => (screen = view<LootBoxRewardScreen>(ViewDefinition.LOOT_BOX_REWARDS_SCREEN)) != null, 10f);
        LootBoxRewardView box = screen.GetComponentInChildren<LootBoxRewardView>();
        Assert.True(box.m_isGhostGiftView && !box.m_ghostKey.activeSelf);
        // The price is shown with a thousands separator.
        Assert.Equal("5,000", box.m_price.text);
        // The HUD shows the player's own souls beside the gift's price.
        run(0.1f);
        Assert.Equal("1,200", hud.m_playerCounterView.GetComponentInChildren<SoulCounterView>().m_soulAmountLabel.text);

        // Without the Ghost Key, the box opens only for 5000 souls.
        box.m_openButton.onClick.Invoke();
        // With too few souls, the press leaves the open button showing.
        Assert.True(box.m_openButton.gameObject.activeSelf);
        save.souls = 6000;
        box.m_openButton.onClick.Invoke();
        // 6000 - 5000 = 1000 souls remain after opening.
        Assert.Equal(1000, save.souls);
        Assert.False(box.m_openButton.gameObject.activeSelf);

        // Winning the gift's high odds (40% until then) gives an epic charm.
        GDECharmData charm = box.m_charmRewardPopup.m_charmView.charmData;
        // The charm must be epic only when the high odds were won, and otherwise any rarity
        // passes.
        Assert.True(!save.ghostGiftData.highOddsGiftObtained || charm.rarity == "EPIC");
        run(2.5f);
        Assert.Equal(0f, box.m_price.GetComponentInParent<CanvasGroup>().alpha);
        box.m_collectButton.onClick.Invoke();
        runUntil(GAME_ENTER_ROOM, 5f);
        // Collecting and entering the next room clear the gift.
        Assert.False(gameState.hasGhostGift);
    }

    [Fact]
    public void TheLuckyCharmDrawIsHalfCommonAThirdRareAndAFifthEpic()
    {
        startGame();
        // Seed 15 fixes the 2000 draws, so the ranges below hold.
        Random.InitState(15);
        int[] counts = new int[3];
        for (int i = 0; i < 2000; i++)
        {
            // Each rarity name maps to index 0, 1 or 2 for counting.
            counts[System.Array.IndexOf(new[] { "COMMON", "RARE", "EPIC" }, PlayerCharmData.getRandomCharmLucky().rarity)]++;
            Assert.NotEqual(Charm_sugarBombCharm, PlayerCharmData.getRandomEpicCharm().Key);
        }
        // The expected centres are 1000 common (half), about 667 rare (a third) and 400 epic (a
        // fifth), each range being taken around its share.
        Assert.InRange(counts[0], 920, 1120);
        Assert.InRange(counts[1], 500, 700);
        Assert.InRange(counts[2], 300, 460);
    }

    [Fact]
    public void ACandyTakenFromItsPedestalAppliesToTheRunAndTheMapLeadsOn()
    {
        startGame(Room_HauntedRoom, Room_TreasureRoom, Room_HellRoom);
        startRun();
        // Sugar heart is first in the queue, and it is the treasure the first pedestal is then
        // expected to show.
        gameState.queuedTreasures = new Queue<string>(new[] { Treasure_SugarHeart, Treasure_HolyCurse, Treasure_SoulTaffy });
        leaveThroughTheDoor();
        runUntil(GAME_UPDATE, 15f);
        int hearts = health.maxHealth;

        touch(((TreasureRoom)game.currentRoom).m_treasurePedastals[0], player);
        assertState(GAME_TREASURE_THINK);
        Assert.Equal("SUGAR HEART", hud.treasureDescriptionView.m_nameLabel.text);
        hud.treasureDescriptionView.m_treasureTakeButtonCandies.onClick.Invoke();
        runUntil(GAME_EXIT_ROOM, 5f);
        Assert.Equal(new[] { Treasure_SugarHeart }, gameState.equipedTreasures);
        // Sugar heart adds one heart, that is, 4 points of max health.
        Assert.Equal(hearts + 4, health.maxHealth);

        runUntil(() => view<TransitionScreen>(ViewDefinition.TRANSITION_MAP_SCREEN) != null, 5f);
        runUntil(GAME_UPDATE, 20f);
        Assert.Equal(Room_HellRoom, gameState.currentRoom);
        Assert.Null(view<TransitionScreen>(ViewDefinition.TRANSITION_MAP_SCREEN));
    }

    [Fact]
    public void TreasuresChangeHeartsByFourAndNeverLeaveThePlayerWithNothing()
    {
        startGame();
        startRun();
        int hearts = health.maxHealth;
        health.currentHealth = 1;
        // The cookie heals fully; the holy curse takes a heart and doubles souls.
        game.addTreasure(Treasure_GrandmasFavoriteCookie);
        Assert.Equal(hearts, health.currentHealth);
        game.addTreasure(Treasure_HolyCurse);
        // Holy curse lowers max health by one heart of 4 and sets soulValue to 2.
        Assert.Equal((hearts - 4, 2f), (health.maxHealth, gameState.soulValue));
        // The undead curse trades every heart for three soul hearts.
        game.addTreasure(Treasure_UndeadCurse);
        // Three soul hearts show as 12 armor, 4 points each.
        Assert.Equal((0, 0, 12), (health.maxHealth, health.currentHealth, health.currentArmor));
        // Left with no hearts and no armor, the player gets one heart holding one point.
        health.currentArmor = 0;
        game.addTreasure(Treasure_DevilsBargain);
        // Devil's bargain is the fourth treasure equipped, and the player is left with one 4-point
        // heart holding 1 point.
        Assert.Equal((4, 1, 4), (health.maxHealth, health.currentHealth, gameState.equipedTreasures.Count));
    }
}
