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

    protected EngineTest()
    {
        EngineLoop.Reset();
        Application.persistentDataPath = dataPath;
        Debug.showLogs = false;
    }

    /// <summary>Runs frames of 1/60 s for the given seconds.</summary>
    protected static void run(float seconds) { EngineLoop.Run(seconds); }

    public virtual void Dispose()
    {
        EngineLoop.Reset();
        if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
    }
}
