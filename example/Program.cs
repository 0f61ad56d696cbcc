// The start: does the engine's part. Builds PersistentScene in code, makes it the active scene
// and runs the frame loop until the game quits or the given number of frames has run.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        int frames = args.Length > 0 ? int.Parse(args[0]) : 600;
        SceneManager.activeSceneChanged += (oldScene, newScene) => Console.WriteLine("[Scene] active: " + newScene.name);
        PersistentScene.Launch();
        int ran = EngineHost.Run(frames);
        GameSettings settings = GameManagerScript.Instant.CurrentGameSettings;
        Console.WriteLine("Ran " + ran + " frames. Active scene: " + SceneManager.GetActiveScene().name
            + ". Language " + settings.CurrentLanguage + ", master " + settings.MasterVolume
            + ", music " + settings.MusicVolume + ", SFX " + settings.SFXVolume
            + ", resolution " + Screen.width + "x" + Screen.height + ", fullscreen " + Screen.fullScreen + ".");
        return 0;
    }
}
