/*
 * Drives whole runs through the shared game, save and HUD fixtures from the base test class:
 * starting a run, where each starting room places the player, how equipped charms change stats and
 * treasures, pausing and resuming, restarting, exiting, and the room and boss picker. Each test
 * begins with startGame and then edits the save or the game controller before the run starts. The
 * later steps depend on the earlier ones because the game keeps its state from step to step. The
 * run clock advances only through run and runUntil.
 */
using UnityEngine.UI;
using Xunit;
using static GameDataEditor.GDEItemKeys;
using static StateDefinition;

public class RunTests : RunTest
{
    [Fact]
    public void ARunStartsInTheFirstRoomWithTheEquippedCharms()
    {
        startGame();
        // The charm is added to the current flashlight's saved state before startRun, so the run
        // reads it while it is being set up.
        save.getFlashlightState(save.currentFlashlight).charms.Add(Charm_beautyCharm);
        startRun();
        // With the beauty charm, the run starts with one heart more than the save holds, and each
        // heart is worth 4 health. For example, 3 saved hearts give 4 starting hearts and 16 max
        // health.
        Assert.Equal(save.heartData.hearts + 1, gameState.startingHearts);
        Assert.Equal(gameState.startingHearts * 4, health.maxHealth);
        Assert.Equal(GameController.MAX_TREASURES, gameState.queuedTreasures.Count);
    }

    [Fact]
    public void EachStartingRoomHasItsPlaceAndTheCharmsShapeTheRunAndItsTreasures()
    {
        startGame();
        // Each tuple holds a starting room, the room index it should start at and the
        // rooms-cleared count it implies. The main rooms sit two indexes apart and count one
        // cleared room each, while HallsOfSorrowCC sits at index 11 with nothing cleared.
        foreach ((string room, int index, int cleared) in new[] { (Room_HauntedRoom, 0, 0), (Room_HellRoom, 2, 1), (Room_UndeadRoom, 4, 2),
            (Room_GooeyRoom, 6, 3), (Room_PumpkinRoom, 8, 4), (Room_EvilRoom, 10, 5), (Room_HallsOfSorrowCC, 11, 0) })
        {
            game.m_startingRoomName = room;
            // The same game object is reinitialised for every room, so initializeGame must reread
            // m_startingRoomName each time.
            game.initializeGame();
            Assert.Equal((index, cleared), (gameState.currentRoomIndex, gameState.totalRoomsCleared));
            }

        // Fire damage falls by the charm's -1, never below a quarter.
        save.getFlashlightState(save.currentFlashlight).charms.AddRange(new[] { Charm_antiBlazeCharm, Charm_rallyCharm, Charm_bubbleGumCharm });
        save.charmData.getCharmState(Charm_antiBlazeCharm).level = 2;
        // The flashlight is selected again and its stats rebuilt after the game is initialised, so
        // the charm list and the level just edited are the ones the multiplier is computed from.
        game.setFlashlight(save.currentFlashlight);
        game.initializeGame();
        game.setupStatsForFlashlight();
        Assert.Equal(0.25f, gameState.fireDamageMultiplier);

        // Five rooms' treasures; the rally and bubble gum charms keep their candies out.
        game.generateTreasuresForRun();
        Assert.Equal(GameController.MAX_TREASURES, gameState.queuedTreasures.Count);
        Assert.DoesNotContain(Treasure_YoloHaloBar, gameState.queuedTreasures);
        Assert.DoesNotContain(Treasure_MoonlitBubblegum, gameState.queuedTreasures);
    }

    [Fact]
    public void PauseShowsTheCharmsTreasuresAndStatsResumesAfterTheCountdownRestartsAndExitBanksTheRunWithoutXp()
    {
        startGame();
        save.getFlashlightState(save.currentFlashlight).charms.Add(Charm_beautyCharm);
        startRun();
        game.addTreasure(Treasure_SugarHeart);
        hud.m_pauseButton.onClick.Invoke();
        assertState(GAME_PAUSE);
        // While paused, the game's time scale is zero. run still advances, which lets the pause
        // screen finish opening.
        Assert.Equal(0f, GameTime.timeScale);
        run(1.1f);

        // The treasure's and the charm's icons (the charms' row starts with the flashlight), then the next page's stats.
        PauseScreen pause = view<PauseScreen>(ViewDefinition.PAUSE_SCREEN);
        Assert.Equal("SugarHeart", pause.m_treasureIconLayout.GetChild(0).Find("treasureIcon").GetComponent<Image>().sprite.name);
        Assert.Equal("beautyCharm", pause.m_charmIconLayout.GetChild(1).GetComponent<CharmView>().m_icon.sprite.name);
        pause.m_nextPageButton.onClick.Invoke();
        StatContainer stat = pause.m_pages[1].GetComponentInChildren<StatContainer>();
        // The second page opens with its first stat selected, so the info label shows that stat's
        // description.
        Assert.Equal(("1x", stat.description), (stat.m_statLabel.text, pause.m_infoLabel.text));
        pause.m_playButton.onClick.Invoke();
        // After resume there is a countdown state of about three seconds, and full time scale
        // comes back only after it.
        run(0.6f);
        assertState(GAME_COUNT_DOWN);
        run(3.1f);
        assertState(GAME_UPDATE);
        Assert.Equal(1f, GameTime.timeScale);

        // The pause screen has no restart button; the state's handler restarts.
        gameState.totalSoulsCollected = 99;
        Player first = player;
        hud.m_pauseButton.onClick.Invoke();
        ((GamePauseState)states.getState()).OnRestartButton();
        runUntil(GAME_UPDATE);
        Assert.Equal(0, gameState.totalSoulsCollected);
        // Unity's overloaded == reports a destroyed object as null, so this shows that the old
        // player was destroyed by the restart.
        Assert.True(first == null);

        gameState.totalSoulsCollected = 30;
        gameState.totalEctoplasmCollected = 4;
        hud.m_pauseButton.onClick.Invoke();
        run(1.1f);
        view<PauseScreen>(ViewDefinition.PAUSE_SCREEN).m_exitButton.onClick.Invoke();
        view<GenericPopupChoice>(ViewDefinition.GENERIC_POPUP_CHOICE).m_continueButton.onClick.Invoke();
        runUntil(FLASHLIGHT_SELECT, 3f);
        // The 30 souls and 4 ectoplasm collected are banked into the save on exit, while level and
        // xp stay at 1 and 0.
        Assert.Equal((1230, 44), (save.souls, save.ectoplasm));
        Assert.Equal((1, 0), (save.levelData.level, save.levelData.xp));
        // Leaving the run destroys the HUD, so the fixture's reference reads as null.
        Assert.Null(hud);
    }

    [Fact]
    public void TheRoomPickerCyclesTheRoomsOrTheirBossesKeepsTheChoiceAndPlaysIt()
    {
        // The picker lists the main run's six rooms: four built here, GooeyRoom and EvilRoom with their bosses from their prefab files.
        startGame(Room_HauntedRoom, Room_HellRoom, Room_UndeadRoom, Room_PumpkinRoom);
        // Boss index 5 opens the picker on the Phantom King. Two steps left bring it to index 3,
        // and every step is written straight into the save.
        save.levelSelectMenuData.currentBossIndex = 5;
        view<MainMenuScreen>(ViewDefinition.MAIN_MENU).flashlightScreen.m_singleBossButton.onClick.Invoke();
        runUntil(LEVEL_SELECT);
        LevelSelectMenu picker = view<LevelSelectMenu>(ViewDefinition.LEVEL_SELECT);
        Assert.Equal("PHANTOM KING", picker.m_bannerLabel.text);
        picker.m_cycleLeftButton.onClick.Invoke();
        picker.m_cycleLeftButton.onClick.Invoke();
        Assert.Equal(("PHANTOM WORM", 3), (picker.m_bannerLabel.text, save.levelSelectMenuData.currentBossIndex));
        picker.m_backButton.onClick.Invoke();
        runUntil(FLASHLIGHT_SELECT);
        // The extra second lets the menu settle before its next button is clicked.
        run(1f);

        view<MainMenuScreen>(ViewDefinition.MAIN_MENU).flashlightScreen.m_singleRoomButton.onClick.Invoke();
        runUntil(LEVEL_SELECT);
        picker = view<LevelSelectMenu>(ViewDefinition.LEVEL_SELECT);
        Assert.Equal("HAUNTED ROOM", picker.m_bannerLabel.text);
        // Opened on the first room, there is no way further left.
        Assert.False(picker.m_cycleLeftButton.gameObject.activeSelf);
        picker.m_cycleRightButton.onClick.Invoke();
        // A step right from index 0 saves index 1. Play then starts a single-room run in that
        // room.
        Assert.Equal(("HELL ROOM", 1), (picker.m_bannerLabel.text, save.levelSelectMenuData.currentLevelIndex));
        picker.m_playButton.onClick.Invoke();
        runUntil(GAME_UPDATE);
        Assert.Equal((Room_HellRoom, GameState.GameMode.SINGLE_ROOM), (gameState.currentRoom, game.m_gameMode));
    }
}
