/*
 * Drives whole rounds through the World harness: figures are placed or dragged, buttons tapped by
 * name and time advanced, then turns, board fill, the figures line, dialogs, logged sounds and
 * analytics and the saved session file are checked. Each test starts with StartRound at a level
 * and shapes the state by setting GameSession fields such as Turns, Targets and the cleaner
 * counters before acting. Picture renders a round as text so a saved and restored round can be
 * compared whole.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class GameplayTests
{
    private static int Filled(Board board)
    {
        // Scales the fill fraction to a count of the board's 100 cells and rounds it, so float
        // error such as 0.2999 still reads as 30.
        return Mathf.RoundToInt(board.CalculateFill() * 100);
    }

    [Fact]
    public void PlacingAFigureSpendsATurnAndRefillsTheLine()
    {
        using (var world = new World())
        {
            Gameplay gameplay = world.StartRound(3);
            int turns = GameSession.Instance.Turns;
            Figure figure = gameplay.FiguresLine[0];
            int blocks = figure.GetComponentsInChildren<Block>().Length;

            world.Place(figure, 1, 1);

            Assert.Equal(blocks, Filled(gameplay.Board));
            Assert.Equal(turns - 1, GameSession.Instance.Turns);
            // Compared with == rather than Assert.Null: a destroyed Unity object only equals null
            // through UnityEngine.Object's operator while the reference stays set.
            Assert.True(figure == null);
            // After the drop the line is refilled up to its last slot.
            Assert.NotNull(gameplay.FiguresLine[2]);
            Assert.True(world.Logged("Audio: sfx tile_onto_field_"));

            // over taken cells, then off the board: back to the line, nothing spent
            World.Fill((x, y) => x >= 5 && y >= 5);
            Figure second = gameplay.FiguresLine[0];
            // The bottom right quarter is taken, so this drop at [6, 6] is refused and the figure
            // returns to the line.
            world.Place(second, 6, 6);
            // A drag released far from the board is refused as well; both refusals log the error
            // sound, the two counted below.
            Program.Drag(second.gameObject, new Vector2(320, 1000));
            Engine.Advance(1);

            Assert.True(second != null);
            Assert.Same(second, gameplay.FiguresLine[0]);
            Assert.Equal(turns - 1, GameSession.Instance.Turns);
            // The 25 cells of the quarter fill were added directly, not by a turn, so turns stay
            // one down.
            Assert.Equal(blocks + 25, Filled(gameplay.Board));
            Assert.Equal(2, world.Log.FindAll(line => line == "Audio: sfx error").Count);
        }
    }

    [Fact]
    public void TapRotatesAFigureClockwiseWhenAllowed()
    {
        using (var world = new World())
        {
            Gameplay gameplay = world.StartRound(3);
            Figure figure = gameplay.FiguresLine[1];
            Quaternion before = figure.transform.rotation;

            Program.Tap(figure.gameObject);
            Engine.Advance(1);

            // A clockwise turn is -90 degrees in z; DeltaAngle handles wrap-around, e.g. 0 to 270
            // gives -90, compared to one decimal place.
            Assert.Equal(-90, Mathf.DeltaAngle(before.eulerAngles.z, figure.transform.rotation.eulerAngles.z), 1);
            Assert.True(world.Logged("Audio: sfx rotate_tile"));

            GameSession.Instance.RotationEnabled = false;
            before = figure.transform.rotation;
            Program.Tap(figure.gameObject);
            Engine.Advance(1);
            // With rotation turned off the tap leaves the figure as it was.
            Assert.Equal(0, Mathf.DeltaAngle(before.eulerAngles.z, figure.transform.rotation.eulerAngles.z), 1);

            // a turn without the animation, as the tutorial and a new figure take, on a turned figure
            figure.Rotate(1, false);
            // Rotate with false turns it even while RotationEnabled is off, measured from the same
            // before.
            Assert.Equal(-90, Mathf.DeltaAngle(before.eulerAngles.z, figure.transform.rotation.eulerAngles.z), 1);
        }
    }

    [Fact]
    public void SkipSpendsATurnForANewFigure()
    {
        using (var world = new World())
        {
            Gameplay gameplay = world.StartRound(3);
            int turns = GameSession.Instance.Turns;
            Figure oldest = gameplay.FiguresLine[0];
            Figure newest = gameplay.FiguresLine[2];

            world.Run("tap SkipButton", "wait 1");

            Assert.Equal(turns - 1, GameSession.Instance.Turns);
            Assert.True(oldest == null);
            // The oldest figure is gone and the others shift down one slot, so the newest moves
            // from slot 2 to 1.
            Assert.Same(newest, gameplay.FiguresLine[1]);

            GameSession.Instance.SkippingEnabled = false;
            world.Run("tap SkipButton", "wait 1");
            // With skipping off the tap changes nothing and the turn count stays.
            Assert.Equal(turns - 1, GameSession.Instance.Turns);
        }
    }

    /// <summary>
    /// A red stick for the line's end: a horizontal three, target shape 1.
    /// </summary>
    private static Figure RedStick(Gameplay gameplay)
    {
        // Puts a red Stick at the end of the line; the one-second advance lets it take its place
        // in slot 2.
        gameplay.FiguresLine.GenerateFigure(3, Level.Instance.GetFigure(Figure.Shape.Stick), Block.ColorType.Red);
        Engine.Advance(1);
        return gameplay.FiguresLine[2];
    }

    [Fact]
    public void AssembledTargetLeavesTheBoardForItsCounter()
    {
        using (var world = new World())
        {
            Gameplay gameplay = world.StartRound(3);
            // One stick completes target 0, while target 1 still needs five, so the round goes on.
            GameSession.Instance.Targets = new List<Target> { new Target(1, 1), new Target(2, 5) };

            world.Place(RedStick(gameplay), 2, 2, 3);

            // The assembled stick leaves the board, so no cell stays filled.
            Assert.Equal(0, Filled(gameplay.Board));
            Assert.Equal(0, GameSession.Instance.Targets[0].Value);
            Assert.Equal("✔", gameplay.TargetsView[0].Counter.Text);
            // The copy that carries the found figure to its counter is gone by the time the wait
            // ends.
            Assert.DoesNotContain(Object.FindObjectsOfType<Figure>(), f => f.name == "TargetFound");
            Assert.True(world.Logged("Audio: sfx one_figure_assembled"));
            Assert.True(world.Logged("Audio: sfx figure_assembled"));
            // Target 1 is still open, so the level has not moved on.
            Assert.Equal(3, Player.Instance.Level);
        }
    }

    [Fact]
    public void LastTargetEndsTheRoundWithAMedal()
    {
        using (var world = new World())
        {
            Gameplay gameplay = world.StartRound(3);
            // Only one target, so completing it wins the round.
            GameSession.Instance.Targets = new List<Target> { new Target(1, 1) };

            world.Place(RedStick(gameplay), 2, 2, 3.5f);

            RoundUpSplash splash = World.Find<RoundUpSplash>();
            Assert.True(splash.Medal.gameObject.activeSelf);
            // The splash already shows the next level, 4, while Player.Level still changes only
            // after the splash.
            Assert.Equal("Medal1", splash.Medal.Medal.CurrentSprite.name);
            Assert.Equal("4", ((TextLabel)splash.CurrentLevel.Content).Text);
            Assert.NotNull(World.Find<ParticleSystem>());
            Assert.True(world.Logged("Audio: sfx all_targets_ok"));

            // Four seconds take the splash away and start level 4 with its own turns, targets and
            // colours, and save the session.
            Engine.Advance(4);

            Assert.Null(World.Find<RoundUpSplash>());
            Assert.Equal(4, Player.Instance.Level);
            Assert.Equal(Level.Instance.GetTurnsForLevel(4), GameSession.Instance.Turns);
            Assert.Equal(2, GameSession.Instance.Targets.Count);
            Assert.Equal(4, GameSession.Instance.Colors.Count);
            Assert.Equal(2, gameplay.TargetsView.Count);
            Assert.True(Storage.FileExists("session.dat"));
            Assert.True(world.Logged("GameAnalytics: NewProgressionEvent(Complete, Round 003"));
        }
    }

    [Fact]
    public void OutOfTurnsOffersAVideoThenLoses()
    {
        using (var world = new World())
        {
            Gameplay gameplay = world.StartRound(3);
            // With one turn left the next drop spends the last one and brings the video offer.
            GameSession.Instance.Turns = 1;
            world.Place(gameplay.FiguresLine[0], 0, 0);

            Assert.NotNull(World.Find<VideoAdsDialog>());
            world.Run("tap VideoAdsButton", "wait 0.5");
            Assert.NotNull(World.Find<CubesWaitScreen>());
            world.Run("wait 2");

            Assert.Null(World.Find<VideoAdsDialog>());
            Assert.Null(World.Find<CubesWaitScreen>());
            Assert.Equal(5, GameSession.Instance.Turns);
            // The watched video gives five turns and puts a cleaner at the end of the line.
            Assert.True(gameplay.FiguresLine[2].IsCleaner);
            Assert.True(GameSession.Instance.VideoContinueUsed);

            // the video is offered once a round: the next time the round is lost at once
            GameSession.Instance.Turns = 1;
            // VideoContinueUsed is set now, so running out again skips the offer: the session ends
            // and its file is deleted.
            world.Place(gameplay.FiguresLine[0], 0, 5, 2);
            Assert.Null(World.Find<VideoAdsDialog>());
            Assert.NotNull(World.Find<RoundLostSplash>());
            Assert.Null(GameSession.Instance);
            Assert.False(Storage.FileExists("session.dat"));
            Assert.True(world.Logged("GameAnalytics: NewProgressionEvent(Fail, Round 003)"));

            // Replay restarts level 3 with its starting turns, and the same Gameplay object is
            // used afterwards.
            world.Run("tap ReplayButton", "wait 2");
            Assert.Null(World.Find<RoundLostSplash>());
            Assert.Equal(Level.Instance.GetTurnsForLevel(3), GameSession.Instance.Turns);

            // closing the offer loses too; Exit goes to the start screen
            GameSession.Instance.Turns = 1;
            // This round's offer is fresh again, and closing it loses the round as well.
            world.Place(gameplay.FiguresLine[0], 0, 0, 2);
            world.Run("tap CloseButton", "wait 2");
            Assert.NotNull(World.Find<RoundLostSplash>());
            world.Run("tap ExitButton", "wait 2");
            Assert.Null(World.Find<Gameplay>());
            Assert.NotNull(World.Find<StartScreen>());
        }
    }

    [Fact]
    public void LoseSplashMedalOpensTheMedals()
    {
        using (var world = new World())
        {
            Gameplay gameplay = world.StartRound(3);
            GameSession.Instance.Turns = 1;
            // Marking the video as used makes the loss immediate, with no offer.
            GameSession.Instance.VideoContinueUsed = true;
            world.Place(gameplay.FiguresLine[0], 0, 0, 2);

            Assert.Equal("Medal2Inactive", World.Find<RoundLostSplash>().Medal.Medal.CurrentSprite.name);
            // Tapping the medal leaves the round for the medals screen, which lies over the start
            // screen.
            world.Run("tap Medal", "wait 3");

            Assert.NotNull(World.Find<MedalsScreen>());
            Assert.NotNull(World.Find<StartScreen>());
            Assert.Null(World.Find<Gameplay>());
        }
    }

    [Fact]
    public void CleanerComesOnItsTurnAndRemovesBlocks()
    {
        using (var world = new World())
        {
            Gameplay gameplay = world.StartRound(4);
            // With the counter at one, the next placement brings a cleaner into the line's last
            // slot.
            GameSession.Instance.CleanerTurnsCounter = 1;
            world.Place(gameplay.FiguresLine[0], 4, 4);

            Figure cleaner = gameplay.FiguresLine[2];
            Assert.True(cleaner.IsCleaner);
            // Exactly one cleaner is in the line.
            Assert.Equal(0, gameplay.FiguresLine.CleanersCount - 1);

            World.Fill((x, y) => x < 3 && y < 3);
            int filled = Filled(gameplay.Board);
            int squares = cleaner.GetComponentsInChildren<Block>().Length;
            world.Place(cleaner, 0, 0);
            // The cleaner lands on the filled 3 by 3 corner and empties as many cells as it has
            // blocks.
            Assert.Equal(filled - squares, Filled(gameplay.Board));
            Assert.True(world.Logged("Audio: sfx tile_kicker"));
        }
    }

    [Fact]
    public void BonusDropOnAHalfFullBoardGivesACleanerForAVideo()
    {
        using (var world = new World())
        {
            Gameplay gameplay = world.StartRound(4);
            // Rows 5 to 9 fill 50 of the 100 cells, half the board, with the video cleaner due
            // after the next turn.
            World.Fill((x, y) => y >= 5);
            GameSession.Instance.VideoCleanerTurnsCounter = 1;
            world.Place(gameplay.FiguresLine[0], 0, 0);

            var drop = World.Find<BonusDrop>();
            Assert.NotNull(drop);
            Assert.True(world.Logged("Audio: sfx parachute_bonus"));

            // Tapping the drop opens the offer; watching its video puts a cleaner in slot 2.
            Program.Tap(drop.gameObject);
            world.Run("wait 1");
            Assert.NotNull(World.Find<BonusCleanerDialog>());
            world.Run("tap VideoAdsButton", "wait 3");

            Assert.Null(World.Find<BonusCleanerDialog>());
            Assert.True(gameplay.FiguresLine[2].IsCleaner);
            Assert.True(world.Logged("GameAnalytics: NewDesignEvent(RewardedVideo:BonusDrop, 1)"));
        }
    }

    [Fact]
    public void FullBoardIsClearedForFiveTurns()
    {
        using (var world = new World())
        {
            Gameplay gameplay = world.StartRound(3);
            // Every cell but [9, 9] is filled, so a Dot in a round colour on it completes the
            // board.
            World.Fill((x, y) => x != 9 || y != 9);
            gameplay.FiguresLine.GenerateFigure(3, Level.Instance.GetFigure(Figure.Shape.Dot), GameSession.Instance.Colors[0]);
            Engine.Advance(1);
            int turns = GameSession.Instance.Turns;

            world.Place(gameplay.FiguresLine[2], 9, 9, 2);

            Assert.Equal(0, Filled(gameplay.Board));
            // The full board is emptied and the player gains five turns on top of the one spent.
            Assert.Equal(turns - 1 + 5, GameSession.Instance.Turns);
        }
    }

    [Fact]
    public void PauseMenuResumesOrExitsWithTheRoundSaved()
    {
        using (var world = new World())
        {
            world.StartRound(3);
            world.Run("tap MenuButton", "wait 1");

            OptionsDialog options = World.Find<OptionsDialog>();
            Assert.Equal("Pause", options.Title.Text);
            Assert.True(options.PauseBlock.activeSelf);
            world.Run("tap ResumeButton", "wait 1");
            Assert.Null(World.Find<OptionsDialog>());

            // The back key opens the pause menu again; exiting from it keeps the round in
            // session.dat.
            world.Run("back", "wait 1", "tap ExitButton", "wait 3");
            Assert.Null(World.Find<Gameplay>());
            Assert.NotNull(World.Find<StartScreen>());
            Assert.True(Storage.FileExists("session.dat"));
        }
    }

    /// <summary>
    /// What a player sees of a round: the board's colours, the line's shapes, turns and targets.
    /// </summary>
    private static string Picture(Gameplay gameplay)
    {
        var text = new System.Text.StringBuilder();
        // Cells are listed x first, row after row from y 0, one character each: a dot when empty,
        // else the colour's number.
        for (int i = 0; i < Board.N * Board.N; i++)
        {
            Block block = gameplay.Board[i % Board.N, i / Board.N].Content;
            text.Append(block == null ? "." : ((int)block.Color).ToString());
        }

        // Then each of the three line figures as colour and block count, the turns, and each
        // target as type and remaining count.
        for (int i = 0; i < 3; i++)
        {
            Figure figure = gameplay.FiguresLine[i];
            text.Append(" " + figure.Color + ":" + figure.GetComponentsInChildren<Block>().Length);
        }

        text.Append(" turns " + GameSession.Instance.Turns);
        foreach (Target target in GameSession.Instance.Targets)
            text.Append(" " + target.Type + "x" + target.Value);
        return text.ToString();
    }

    [Fact]
    public void SavedRoundComesBack()
    {
        using (var world = new World())
        {
            Gameplay gameplay = world.StartRound(3);
            world.Place(gameplay.FiguresLine[0], 2, 2);
            string picture = Picture(gameplay);

            // After 0.2 seconds the restored figures already have the line's full 0.8 scale.
            world.Run("tap MenuButton", "wait 1", "tap ExitButton", "wait 3", "tap PlayButton", "wait 0.2");
            // the restored line is as large as a generated one from the start
            for (int i = 0; i < 3; i++)
                Assert.Equal(0.8f, World.Find<Gameplay>().FiguresLine[i].transform.lossyScale.x, 2);
            // Another 1.8 seconds let the restored round settle before the whole picture is
            // compared.
            Engine.Advance(1.8f);
            Assert.Equal(picture, Picture(World.Find<Gameplay>()));

            // the app goes to the background and is killed there
            world.Run("pause");
            // The pause saved the round; Reset and clearing both singletons imitate the process
            // being killed, and Play starts the game again from disk.
            Engine.Reset();
            Player.Instance = null;
            GameSession.Instance = null;
            world.Play("tap PlayButton", "wait 2");
            Assert.Equal(picture, Picture(World.Find<Gameplay>()));

            // a save that can't be read, with no backup: a fresh round
            world.Run("tap MenuButton", "wait 1", "tap ExitButton", "wait 3");
            string path = System.IO.Path.Combine(Application.persistentDataPath, "session.dat");
            // Two bytes are not a readable session, and with the backup deleted the game falls
            // back to a fresh level 3 round.
            System.IO.File.WriteAllBytes(path, new byte[] { 1, 0 });
            System.IO.File.Delete(path + ".bak");
            world.Run("tap PlayButton", "wait 2");
            Assert.Equal(Level.Instance.GetTurnsForLevel(3), GameSession.Instance.Turns);
            Assert.Equal(2, GameSession.Instance.Targets.Count);
        }
    }
}
