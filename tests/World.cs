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
        // the services are static, as in an app that starts once
        Hive.GameCenter.GameCenter.Leaderboards.Clear();
        typeof(Hive.GameCenter.GameCenter).GetField("LeaderboardChanged", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        // and so is the count of lost rounds that picks the ad shown on losing
        typeof(Gameplay).GetField("_adType", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, 0);
        Hive.InAppPurchases.InAppPurchases.Products.Clear();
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

    /// <summary>
    /// A saved profile at the level, then Play on the start screen.
    /// </summary>
    public Gameplay StartRound(int level)
    {
        SaveProfile(level);
        Play("tap PlayButton", "wait 2");
        return Find<Gameplay>();
    }

    /// <summary>
    /// Drags the figure so that the lower left corner of its shape lands on cell [x, y]; the
    /// figure rides 174 pixels above the finger.
    /// </summary>
    public void Place(Figure figure, int x, int y, float wait = 1)
    {
        var corner = new Vector2(float.MaxValue, float.MaxValue);
        foreach (Block block in figure.GetComponentsInChildren<Block>())
        {
            Vector3 offset = figure.transform.rotation * block.transform.localPosition;
            corner = new Vector2(Mathf.Min(corner.x, offset.x), Mathf.Min(corner.y, offset.y));
        }

        Vector3 cell = Find<Board>()[x, y].transform.position;
        Program.Drag(figure.gameObject, new Vector2(cell.x - corner.x, cell.y - corner.y - 174));
        Engine.Advance(wait);
    }

    /// <summary>
    /// Blocks in the cells where the rule says, in two colours that the round does not use, laid
    /// as a chessboard so that no target shape can form.
    /// </summary>
    public static void Fill(System.Func<int, int, bool> where)
    {
        var unused = new List<Block.ColorType>((Block.ColorType[])System.Enum.GetValues(typeof(Block.ColorType)));
        unused.RemoveAll(c => c == Block.ColorType.Cleaner || GameSession.Instance.Colors.Contains(c));

        Board board = Find<Board>();
        for (int x = 0; x < Board.N; x++)
            for (int y = 0; y < Board.N; y++)
                if (where(x, y))
                {
                    Block block = UnityEngine.Object.Instantiate(Prefabs.Block);
                    board[x, y].Content = block;
                    block.Color = unused[(x + y) % 2];
                }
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
