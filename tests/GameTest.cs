using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The scripts keep static singletons: no two tests run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: a fresh data folder, an empty scene, no save and no config loaded, as at the start of a run.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string dataPath;

    protected GameTest()
    {
        dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataPath);
        Host.Reset();
        GameSave.currentSave = null;
        GameConfig.gameConfig = new GameConfig.Config();
        typeof(GameConfig).GetField("didLoad", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
    }

    public void Dispose()
    {
        Host.Reset();
        if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
    }

    protected static bool Logged(string text) => Debug.Lines.Exists(l => l.Contains(text));
}
