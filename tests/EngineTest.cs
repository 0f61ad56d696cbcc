using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: the engine stand-in's statics are shared, so each test starts from a reset
/// engine and empty prefs kept in a folder of the test run's own.
/// </summary>
[Collection("Engine")]
public abstract class EngineTest : IDisposable
{
    static readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);

    protected EngineTest()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
        EngineHost.Reset();
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
        InputManager.AllowReenablingInputs = true;
        InputManager.DeactiveInputs = false;
        UnityEngine.Random.InitState(7);
    }

    /// <summary>Ends the run as a player closing the game would, so the next launch reads the saved prefs.</summary>
    protected static void NewRun()
    {
        EngineHost.Reset();
    }

    protected static void Frames(int count)
    {
        EngineHost.Run(count);
    }

    protected static void Seconds(float seconds)
    {
        EngineHost.Run(Mathf.CeilToInt(seconds * 60f));
    }

    public void Dispose()
    {
        EngineHost.Reset();
    }
}
