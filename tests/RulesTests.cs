/*
 * Checks the round rules and the persistence under them. It covers colours, turns and targets set
 * up per round, the GameSession binary format in its current and older layouts, and player.dat
 * recovery from its backup. It also covers a higher cloud score moving the profile on at start,
 * and options written to the profile and the sound manager. The Read helper turns raw bytes into a
 * GameSession by wrapping them in a BinaryReader for the session's constructor.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class RulesTests
{
    /// <summary>
    /// Each row is round, colour count, target count and total pieces over all targets. For
    /// example, round 9 expects 5 colours and 3 targets whose values add up to 45.
    /// </summary>
    [Theory]
    [InlineData(1, 3, 1, 5)]
    [InlineData(2, 3, 1, 10)]
    [InlineData(4, 4, 2, 15)]
    [InlineData(9, 5, 3, 45)]
    [InlineData(30, 6, 3, 150)]
    public void RoundSetupGivesColoursAndTargetsPerRound(int level, int colours, int targets, int pieces)
    {
        using (var world = new World(level))
        {
            world.StartRound(level);
            GameSession session = GameSession.Instance;

            Assert.Equal(Level.Instance.GetTurnsForLevel(level), session.Turns);
            Assert.Equal(colours, session.Colors.Count);
            Assert.DoesNotContain(Block.ColorType.Cleaner, session.Colors);
            Assert.Equal(targets, session.Targets.Count);
            // Target types must be distinct, so the set size must equal the list size.
            Assert.Equal(targets, new HashSet<int>(session.Targets.ConvertAll(t => t.Type)).Count);
            int sum = 0;
            for (int i = 0; i < session.Targets.Count; i++)
            {
                sum += session.Targets[i].Value;
                // Types start at 1 in round 2 and at 0 otherwise. They go past 16 only beyond
                // LateGameLevel, where any index of Targets.All is allowed. Targets come sorted by
                // non-increasing Weight.
                Assert.InRange(session.Targets[i].Type, level == 2 ? 1 : 0, level > Level.Instance.LateGameLevel ? Targets.All.Length - 1 : 16);
                if (i > 0)
                    Assert.True(session.Targets[i - 1].Weight >= session.Targets[i].Weight);
            }

            Assert.Equal(pieces, sum);
            if (level == 1)
                Assert.Equal(0, session.Targets[0].Type);
        }
    }

    private static GameSession Read(byte[] data)
    {
        return new GameSession(new BinaryReader(new MemoryStream(data)));
    }

    [Fact]
    public void SaveFormatKeepsItsVersions()
    {
        using (new World())
        {
            var session = new GameSession
            {
                Turns = 12, Targets = new List<Target> { new Target(3, 5) }, Colors = new List<Block.ColorType> { Block.ColorType.Red, Block.ColorType.Blue },
                VideoContinueUsed = true, CleanerTurnsCounter = 4, RotationEnabled = false, SkippingEnabled = false
            };
            var stream = new MemoryStream();
            session.Serialize(new BinaryWriter(stream));

            GameSession loaded = Read(stream.ToArray());
            Assert.Equal(12, loaded.Turns);
            Assert.Equal(3, loaded.Targets[0].Type);
            Assert.Equal(5, loaded.Targets[0].Value);
            Assert.Equal(session.Colors, loaded.Colors);
            Assert.True(loaded.VideoContinueUsed);
            Assert.Equal(4, loaded.CleanerTurnsCounter);
            // VideoCleanerTurnsCounter was never set, and int.MinValue survives the round trip.
            Assert.Equal(int.MinValue, loaded.VideoCleanerTurnsCounter);
            Assert.False(loaded.RotationEnabled);
            Assert.False(loaded.SkippingEnabled);

            // 1.0 kept the round in the session and had no rotation and skipping flags
            stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            // This is a hand-written older layout: a version string, then values of which 7
            // becomes Turns, 9 the player's level and 8 VideoCleanerTurnsCounter.
            writer.Write("1.0");
            writer.Write(7);
            writer.Write(9);
            writer.Write(1);
            writer.Write(2);
            writer.Write(5);
            writer.Write(1);
            writer.Write((int)Block.ColorType.Cyan);
            writer.Write(false);
            writer.Write(3);
            writer.Write(8);
            writer.Write(false);

            loaded = Read(stream.ToArray());
            Assert.Equal(9, Player.Instance.Level);
            Assert.Equal(7, loaded.Turns);
            Assert.Equal(8, loaded.VideoCleanerTurnsCounter);
            // That layout has no flags for rotation and skipping, and both come out enabled.
            Assert.True(loaded.RotationEnabled);
            Assert.True(loaded.SkippingEnabled);
        }
    }

    [Fact]
    public void BrokenSaveFallsBackToItsBackupOrLoadsNothing()
    {
        using (var world = new World())
        {
            var tree = new Hive.DataTree();
            tree.SetInt32("Player.Level", 4);
            Storage.SaveBinary("player.dat", tree);
            tree.SetInt32("Player.Level", 5);
            // The second save keeps the first as player.dat.bak. After the main file is
            // overwritten with two stray bytes, loading still gives level 4 from the backup.
            Storage.SaveBinary("player.dat", tree);
            string path = Path.Combine(Application.persistentDataPath, "player.dat");
            File.WriteAllBytes(path, new byte[] { 1, 0 });

            var loaded = new Hive.DataTree();
            Assert.True(Storage.LoadBinary("player.dat", loaded));
            Assert.Equal(4, loaded.GetInt32("Player.Level", 0));

            File.WriteAllBytes(path + ".bak", new byte[] { 1, 0, 0, 0, 9 });
            // With both files unreadable, loading returns false and logs the failure.
            Assert.False(Storage.LoadBinary("player.dat", new Hive.DataTree()));
            Assert.True(world.Logged("Storage: can't read"));

            Storage.Delete("player.dat");
            Assert.False(Storage.FileExists("player.dat"));
            Assert.False(Storage.LoadBinary("player.dat", new Hive.DataTree()));
        }
    }

    [Fact]
    public void HigherCloudScoreMovesTheProfileOn()
    {
        using (var world = new World())
        {
            world.SaveProfile(3, tutorial: true);
            // When the higher score moves the profile to round 12, the leftover session.dat with
            // text in it must be deleted and both tutorials turned off.
            File.WriteAllText(Path.Combine(Application.persistentDataPath, "session.dat"), "old round");
            File.WriteAllText(Path.Combine(Application.persistentDataPath, "leaderboards.txt"), Leaderboards.Best + " 12\n");
            world.Play();

            Assert.Equal(12, Player.Instance.Level);
            Assert.False(Player.Instance.MainTutorial);
            Assert.False(Player.Instance.CleanerTutorial);
            Assert.False(Storage.FileExists("session.dat"));
            Assert.Equal("12", ((TextLabel)World.Find<StartScreen>().TopScoreButton.Content).Text);
        }
    }

    [Fact]
    public void OptionsChangeTheProfileAndTheSound()
    {
        using (var world = new World())
        {
            world.SaveProfile(2);
            world.Play("tap SettingsButton", "wait 1", "tap MusicButton", "tap SfxButton", "tap NightModeButton", "tap ColorBlindButton");

            Assert.False(Player.Instance.MusicEnabled);
            Assert.True(SoundManager.Instance.MuteMusic);
            Assert.False(Player.Instance.SfxEnabled);
            Assert.True(SoundManager.Instance.MuteSfx);
            Assert.True(Player.Instance.NightMode);
            Assert.Equal(Palette.Night, Game.Instance.WorldCamera.backgroundColor);
            Assert.True(Player.Instance.BlindMode);

            // the sound stays off for taps; the profile is written when the app pauses
            int lines = world.Log.Count;
            world.Run("tap CloseButton", "wait 1", "pause");
            // With sound effects off, closing and pausing must log no line starting with "Audio:".
            Assert.DoesNotContain(world.Log.GetRange(lines, world.Log.Count - lines), line => line.StartsWith("Audio:"));
            // Clearing the singleton and loading a new profile proves the pause wrote the changed
            // settings.
            Player.Instance = null;
            Player.Instance.Load();
            Assert.False(Player.Instance.MusicEnabled);
            Assert.True(Player.Instance.NightMode);
        }
    }
}
