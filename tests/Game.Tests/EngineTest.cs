using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: each runs on the engine stand-in with its own data folder, and leaves no objects behind.
/// </summary>
public abstract class EngineTest : IDisposable
{
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    /// <summary>The key DataController keeps the player's save under.</summary>
    protected const string SAVE_KEY = "player-data-v0.66.7";

    protected EngineTest()
    {
        EngineLoop.Reset();
        PlayFab.PlayFabServer.Reset();
        Application.persistentDataPath = dataPath;
        Application.platform = RuntimePlatform.LinuxPlayer;
        Debug.showLogs = false;
    }

    /// <summary>Runs frames of 1/60 s for the given seconds.</summary>
    protected static void run(float seconds) { EngineLoop.Run(seconds); }

    /// <summary>A player who has finished both tutorials, as a save on this device.</summary>
    protected static PlayerData returningPlayer()
    {
        PlayerData playerData = new PlayerData();
        playerData.souls = 1200;
        playerData.ectoplasm = 40;
        playerData.tutorialData.tutorialGameplayFinished = true;
        playerData.tutorialData.tutorialCharmFinished = true;
        playerData.whatsNewData.shown1 = true;
        return playerData;
    }

    /// <summary>
    /// Starts the game as the host does, with the save given (or none, for a new player), and runs
    /// until the splash has finished.
    /// </summary>
    protected static ApplicationController startGame(PlayerData p_save)
    {
        if (p_save != null)
        {
            PlayerPrefs.SetString(SAVE_KEY, JsonUtility.ToJson(p_save));
        }
        ApplicationController controller = ApplicationController.Instance;
        run(5f);
        return controller;
    }

    public virtual void Dispose()
    {
        EngineLoop.Reset();
        if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
    }
}
