/*
 * Plays the first tutorial round end to end through the test World, with scripted taps, waits and
 * figure drags. After each step it checks the MessageDialog text, board cells, GameSession's turn
 * count and the player's MainTutorial flag.
 */
using UnityEngine;
using Xunit;

public class TutorialTests
{
    /// <summary>
    /// Returns null when no dialog is found, so the StartsWith checks fail instead of throwing.
    /// </summary>
    private static string Message()
    {
        MessageDialog message = World.Find<MessageDialog>();
        return message == null ? null : message.Text.Text;
    }

    [Fact]
    public void FirstRoundTeachesMovingRotatingTargetsAndSkipping()
    {
        // Disposing the world fails the test if the game logged any exception during the run.
        using (var world = new World())
        {
            world.Play("tap PlayButton", "wait 2");
            Gameplay gameplay = World.Find<Gameplay>();
            Assert.StartsWith("To make a move", Message());

            // the scripted first move puts the dot on [5, 5], the player's touches wait
            world.Run("tap Tap", "wait 0.5");
            Program.Tap(gameplay.FiguresLine[0].gameObject);
            // The ignored tap shows only in the log lines that World collects.
            Assert.True(world.Logged("Touch ignored: L-Block(Clone)"));
            world.Run("wait 3");
            Assert.NotNull(gameplay.Board[5, 5].Content);
            Assert.StartsWith("Now try by yourself", Message());
            world.Run("tap Tap", "wait 1");

            // only the locked cells take the Z, only the Z moves
            Figure z = gameplay.FiguresLine[1];
            world.Place(gameplay.FiguresLine[0], 0, 0);
            world.Place(z, 0, 0);
            // Both drags onto locked cells leave the count at 40, so they spent no turn.
            Assert.Equal(40, GameSession.Instance.Turns);
            world.Place(z, 4, 3, 2);
            Assert.NotNull(gameplay.Board[4, 5].Content);
            Assert.NotNull(gameplay.Board[5, 3].Content);
            // One accepted placement takes the count from 40 to 39.
            Assert.Equal(39, GameSession.Instance.Turns);

            Assert.StartsWith("You can rotate a figure", Message());
            world.Run("tap Tap", "wait 1");
            Program.Tap(gameplay.FiguresLine[0].gameObject);
            Engine.Advance(2);

            Assert.StartsWith("To complete a round", Message());
            world.Run("tap Tap", "wait 1");
            world.Place(gameplay.FiguresLine[0], 3, 3, 3);

            // The completed target's value drops to 4 and cell [4, 4] is left empty.
            Assert.Equal(4, GameSession.Instance.Targets[0].Value);
            Assert.Null(gameplay.Board[4, 4].Content);
            Assert.StartsWith("I hope you get the point", Message());
            world.Run("tap Tap", "wait 1");

            // five turns in, skipping is taught
            world.Place(gameplay.FiguresLine[0], 0, 0, 1);
            world.Place(gameplay.FiguresLine[0], 0, 6, 1);
            // The flag stays true through the tutorial and is checked again after skipping.
            Assert.True(Player.Instance.MainTutorial);
            world.Place(gameplay.FiguresLine[0], 7, 0, 2);
            Assert.Equal(35, GameSession.Instance.Turns);
            Assert.StartsWith("If you have no good figures", Message());
            world.Run("tap Tap", "wait 1", "tap SkipButton", "wait 1");

            // Skipping costs one turn, from 35 to 34, and ends the tutorial.
            Assert.Equal(34, GameSession.Instance.Turns);
            Assert.False(Player.Instance.MainTutorial);
        }
    }
}
