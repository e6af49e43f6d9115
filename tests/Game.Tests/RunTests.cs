using GameDataEditor;
using Xunit;
using Xunit.Abstractions;

public class RunTests : RunTest
{
    private readonly ITestOutputHelper m_out;
    public RunTests(ITestOutputHelper o) { m_out = o; }

    [Fact]
    public void PlayStartsARunInTheFirstRoomWithTheEquippedCharms()
    {
        startGame();
        save.getFlashlightState(save.currentFlashlight).charms.Add(GDEItemKeys.Charm_beautyCharm);
        try {
        startRun();
        } finally { m_out.WriteLine(log); }

        Assert.Equal(GameState.GameMode.NORMAL, gameState.gameMode);
        Assert.Equal(GDEItemKeys.Room_HauntedRoom, gameState.currentRoom);
        Assert.Equal(save.heartData.hearts + 1, gameState.startingHearts);
        Assert.Equal(gameState.startingHearts * 4, player.health.maxHealth);
        Assert.Equal(GameController.MAX_TREASURES, gameState.queuedTreasures.Count);
        Assert.IsType<NormalRoom>(game.currentRoom);
        assertNoExceptions();
    }
}
public class PauseTests : RunTest
{
    private readonly ITestOutputHelper m_out;
    public PauseTests(ITestOutputHelper o) { m_out = o; }

    [Fact]
    public void PauseResumesAfterTheCountdownAndExitBanksTheRunWithoutXp()
    {
        startGame();
        startRun();
        try {
        hud.m_pauseButton.onClick.Invoke();
        Assert.Equal(StateDefinition.GAME_PAUSE, states.currentState);
        Assert.Equal(0f, GameTime.timeScale);
        PauseScreen pause = views.getView<PauseScreen>(ViewDefinition.PAUSE_SCREEN);
        run(1.1f);
        pause.m_playButton.onClick.Invoke();
        run(0.6f);
        Assert.Equal(StateDefinition.GAME_COUNT_DOWN, states.currentState);
        run(2.9f);
        Assert.Equal(StateDefinition.GAME_COUNT_DOWN, states.currentState);
        run(0.2f);
        Assert.Equal(StateDefinition.GAME_UPDATE, states.currentState);
        Assert.Equal(1f, GameTime.timeScale);

        // The pause screen has no restart button of its own; the state's handler restarts the run.
        gameState.totalSoulsCollected = 99;
        Player first = player;
        hud.m_pauseButton.onClick.Invoke();
        ((GamePauseState)states.getState()).OnRestartButton();
        runUntil(() => states.currentState == StateDefinition.GAME_UPDATE, 10f);
        Assert.Equal(0, gameState.totalSoulsCollected);
        Assert.True(first == null);
        Assert.Equal(1200, save.souls);

        gameState.totalSoulsCollected = 30;
        gameState.totalEctoplasmCollected = 4;
        int level = save.levelData.level, xp = save.levelData.xp;
        hud.m_pauseButton.onClick.Invoke();
        run(1.1f);
        views.getView<PauseScreen>(ViewDefinition.PAUSE_SCREEN).m_exitButton.onClick.Invoke();
        views.getView<GenericPopupChoice>(ViewDefinition.GENERIC_POPUP_CHOICE).m_continueButton.onClick.Invoke();
        runUntil(() => states.currentState == StateDefinition.FLASHLIGHT_SELECT, 3f);
        Assert.Equal(1230, save.souls);
        Assert.Equal(44, save.ectoplasm);
        Assert.Equal(level, save.levelData.level);
        Assert.Equal(xp, save.levelData.xp);
        Assert.Null(views.getView<GameHud>(ViewDefinition.GAME_HUD));
        } finally { m_out.WriteLine(log); }
        assertNoExceptions();
    }
}
