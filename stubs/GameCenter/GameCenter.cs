// Stand-in for the Game Center plug-in (Hive.GameCenter): cloud scores come from <persistentDataPath>/leaderboards.txt, read by Synchronize and again each time the app comes back from the background.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace Hive.GameCenter
{
    /// <summary>Where a leaderboard's new score came from.</summary>
    public enum DataSource
    {
        Cloud
    }

    public delegate void LeaderboardChangedHandler(GcLeaderboard leaderboard, DataSource source);

    /// <summary>
    /// Leaderboards; each call writes "GameCenter: ..." on the log. The cloud is the file
    /// <see cref="CloudFileName"/> in the data folder, lines "&lt;leaderboard id&gt; &lt;score&gt;".
    /// </summary>
    public static class GameCenter
    {
        public const string CloudFileName = "leaderboards.txt";

        public static List<GcLeaderboard> Leaderboards { get; } = new List<GcLeaderboard>();

        /// <summary>Raised when a leaderboard's score changes.</summary>
        public static event LeaderboardChangedHandler LeaderboardChanged;

        private static Watcher _watcher;

        /// <summary>From now on the cloud scores are read again each time the app resumes.</summary>
        public static void Start()
        {
            Debug.Log("GameCenter: Start");
            if (_watcher == null)
            {
                GameObject go = new GameObject("GameCenter");
                UnityEngine.Object.DontDestroyOnLoad(go);
                _watcher = go.AddComponent<Watcher>();
            }
        }

        /// <summary>
        /// Reads the cloud scores: each leaderboard with a higher cloud score takes it and raises
        /// LeaderboardChanged(leaderboard, DataSource.Cloud).
        /// </summary>
        public static void Synchronize()
        {
            Dictionary<string, long> cloud = ReadCloud();
            List<GcLeaderboard> changed = new List<GcLeaderboard>();
            List<string> report = new List<string>();
            foreach (GcLeaderboard leaderboard in Leaderboards.ToArray())
            {
                long score;
                if (cloud.TryGetValue(leaderboard.Identifier, out score) && score > leaderboard.Score)
                {
                    report.Add(leaderboard.Identifier + " " + leaderboard.Score + " -> " + score);
                    leaderboard.Score = score;
                    changed.Add(leaderboard);
                }

                leaderboard._synchronized = true;
            }

            Debug.Log("GameCenter: Synchronize -> " + (report.Count > 0 ? "cloud " + string.Join(", ", report) : "no higher cloud score"));
            foreach (GcLeaderboard leaderboard in changed)
            {
                if (LeaderboardChanged != null)
                {
                    LeaderboardChanged(leaderboard, DataSource.Cloud);
                }
            }
        }

        /// <summary>Shows the leaderboards (nothing to see), then calls back at once.</summary>
        public static void ShowLeaderboards(Action callback)
        {
            Debug.Log("GameCenter: ShowLeaderboards");
            if (callback != null)
            {
                callback();
            }
        }

        private static Dictionary<string, long> ReadCloud()
        {
            Dictionary<string, long> scores = new Dictionary<string, long>();
            string path = Path.Combine(Application.persistentDataPath, CloudFileName);
            if (!File.Exists(path))
            {
                return scores;
            }

            foreach (string line in File.ReadAllLines(path))
            {
                string[] parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                long score;
                if (parts.Length == 2 && long.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out score))
                {
                    long known;
                    if (!scores.TryGetValue(parts[0], out known) || score > known)
                    {
                        scores[parts[0]] = score;
                    }
                }
            }

            return scores;
        }

        /// <summary>Hidden: synchronizes when the app comes back, as the service does on its return.</summary>
        private sealed class Watcher : MonoBehaviour
        {
            private void OnApplicationPause(bool paused)
            {
                if (!paused)
                {
                    Synchronize();
                }
            }
        }
    }
}
