/*
 * Covers what the profile and round saves do over the app's life. Pausing writes player.dat and
 * session.dat, and resuming or starting reads a higher cloud score from leaderboards.txt. Settings
 * start at defaults and are written only once loaded and changed, and SafeUtcNow never returns a
 * time earlier than the one last stored. To start again inside one World, the tests reset Engine
 * and clear Player.Instance and GameSession.Instance. They rely on Player.Instance yielding a new
 * profile when read after being cleared.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class ProfileTests
{
    [Fact]
    public void HigherCloudScoreDuringARoundAsksThenReloadsIt()
    {
        using (var world = new World())
        {
            Gameplay gameplay = world.StartRound(3);
            world.Place(gameplay.FiguresLine[0], 2, 2);
            world.Run("pause");
            Assert.True(Storage.FileExists("session.dat"));

            // another device reached round 9; the game reads it when it comes back
            File.WriteAllText(Path.Combine(Application.persistentDataPath, "leaderboards.txt"), Leaderboards.Best + " 9\n");
            world.Run("resume", "wait 1");
            Assert.Equal("Hooray!\nWe have found your old save!\n\nYou will be moved to round 9", World.Find<MessageDialog>().Text.Text);
            // The level stays 3 while the message is up, and the move to round 9 happens only
            // after the tap.
            Assert.Equal(3, Player.Instance.Level);

            world.Run("tap Tap", "wait 3");
            Assert.Equal(9, Player.Instance.Level);
            Assert.False(Player.Instance.MainTutorial);
            Assert.False(Player.Instance.CleanerTutorial);
            // Unity's overloaded equality makes a destroyed Gameplay compare equal to null. This
            // shows the old round was torn down and a new one built, with an empty board and round
            // 9's turns.
            Assert.True(gameplay == null);
            Assert.Equal("Round 9", World.Find<Gameplay>().LevelLabel.Text);
            Assert.Equal(Level.Instance.GetTurnsForLevel(9), GameSession.Instance.Turns);
            Assert.Equal(0, World.Find<Board>().CalculateFill());
        }
    }

    [Fact]
    public void PauseSavesTheProfileAndTheRoundOutsideTheTutorial()
    {
        using (var world = new World())
        {
            // a new profile's first round is the tutorial: its round is not kept
            world.Play("tap PlayButton", "wait 2", "pause");
            Assert.True(Storage.FileExists("player.dat"));
            Assert.False(Storage.FileExists("session.dat"));

            // Engine and both singletons are cleared so StartRound builds fresh ones.
            Engine.Reset();
            Player.Instance = null;
            GameSession.Instance = null;
            Gameplay gameplay = world.StartRound(3);
            world.Place(gameplay.FiguresLine[0], 2, 2);
            world.Run("pause");
            int turns = GameSession.Instance.Turns;
            // The saved turn count is read back through the session's binary constructor and must
            // match the live count.
            Assert.Equal(turns, new GameSession(new BinaryReader(new MemoryStream(File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "session.dat"))))).Turns);

            // the round goes on after resuming
            world.Run("resume");
            world.Place(gameplay.FiguresLine[0], 6, 6);
            // Each placement after resuming costs one turn.
            Assert.Equal(turns - 1, GameSession.Instance.Turns);
        }
    }

    [Fact]
    public void SettingsStartFromDefaultsAndAreSavedOnlyWhenChanged()
    {
        using (new World())
        {
            Player player = Player.Instance;
            Assert.True(player.MusicEnabled);
            Assert.True(player.SfxEnabled);
            Assert.False(player.NightMode);
            Assert.False(player.BlindMode);
            Assert.False(player.IsNoAdsPurchased);
            Assert.True(player.MainTutorial);
            Assert.True(player.CleanerTutorial);
            Assert.Equal(1, player.Level);

            // nothing is written before the profile is loaded, nor while nothing changed
            player.Level = 4;
            // Even with true passed, Save writes nothing before Load. After Load, assigning the
            // unchanged MusicEnabled value still writes nothing. The Level change raises
            // OnLevelChanged with 1, and only then does Save create the file.
            player.Save(true);
            Assert.False(Storage.FileExists(Player.FILE_NAME));
            player.Load();
            player.MusicEnabled = true;
            player.Save();
            Assert.False(Storage.FileExists(Player.FILE_NAME));

            int raised = 0;
            player.OnLevelChanged += level => raised = level;
            player.Level = 1;
            Assert.Equal(1, raised);
            player.Save();
            Assert.True(Storage.FileExists(Player.FILE_NAME));
        }
    }

    [Fact]
    public void SafeClockNeverGoesBack()
    {
        using (new World())
        {
            DateTime later = DateTime.UtcNow.AddDays(1);
            Player player = Player.Instance;
            player.Data.SetInt64("Player.LastDateTime", later.Ticks, true);
            // A stored time one day ahead is returned exactly, so the clock does not step back. A
            // stored time one day behind gives the current time, within 5 seconds, and that time
            // is written back.
            Assert.Equal(later, player.SafeUtcNow);

            player = new Player();
            player.Data.SetInt64("Player.LastDateTime", DateTime.UtcNow.AddDays(-1).Ticks, true);
            DateTime now = player.SafeUtcNow;
            Assert.InRange(now, DateTime.UtcNow.AddSeconds(-5), DateTime.UtcNow);
            Assert.Equal(now.Ticks, player.Data.GetInt64("Player.LastDateTime", 0));
        }
    }
}
