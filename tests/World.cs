using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh game world for each test: no scenes, an empty data folder, a seeded random, the log
/// collected, the singletons dropped.
/// </summary>
public sealed class World : IDisposable
{
    public readonly List<string> Log = new List<string>();

    public World(int seed = 1)
    {
        Engine.Reset();
        Engine.DataPath = Path.Combine(Path.GetTempPath(), "hive-tests", Guid.NewGuid().ToString("N"));
        Debug.Output = null;
        Application.logMessageReceived += OnLog;

        Help.Random = new System.Random(seed);
        Player.Instance = null;
        GameSession.Instance = null;
        Level.Reset();
        AppProfile.Instance.Appodeal.EnableBanner = true;
        AppProfile.Instance.Appodeal.EnableInterstitial = true;
        AppProfile.Instance.Appodeal.EnableSkippableVideo = true;
    }

    /// <summary>
    /// Starts the game as the host does, then runs the commands.
    /// </summary>
    public void Play(params string[] commands)
    {
        Program.Launch();
        Run(commands);
    }

    public void Run(params string[] commands)
    {
        foreach (string command in commands)
            Program.Execute(command);
    }

    /// <summary>
    /// Saves a profile through the player's own code, as an earlier run of the game would.
    /// </summary>
    public void SaveProfile(int level, bool tutorial = false, bool music = true)
    {
        Player player = Player.Instance;
        player.Load();
        player.Level = level;
        player.MainTutorial = tutorial;
        player.MusicEnabled = music;
        player.Save(true);
        Player.Instance = null;
    }

    public static T Find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    public bool Logged(string text)
    {
        return Log.Exists(line => line.Contains(text));
    }

    /// <summary>
    /// Fails the test when the game threw anywhere.
    /// </summary>
    public void Dispose()
    {
        int exceptions = Engine.ExceptionCount;
        Application.logMessageReceived -= OnLog;
        Engine.Reset();
        Directory.Delete(Engine.DataPath, true);
        if (exceptions > 0)
            throw new Xunit.Sdk.XunitException(string.Join("\n", Log.FindAll(line => line.StartsWith("EXCEPTION"))));
    }

    private void OnLog(string condition, string stackTrace, LogType type)
    {
        Log.Add(type == LogType.Exception ? "EXCEPTION " + condition + "\n" + stackTrace : condition);
    }
}
