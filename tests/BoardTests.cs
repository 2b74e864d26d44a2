/*
 * Checks the board's placement rules inside a started round: figures are positioned over chosen
 * cells, highlighted, then dropped with TryToSetFigure. The tests read cell colours, contents and
 * the fill fraction, whose denominator is the board's 100 cells, so 5 filled cells give 0.05. Free
 * cells, locked cells, a cleaner hanging off the edge and target matching are each covered.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The board's rules, on the board of a running round.
/// </summary>
public class BoardTests
{
    /// <summary>
    /// A figure held over the board with the lower left corner of its shape on cell [x, y].
    /// </summary>
    private static Figure Hold(Board board, Figure figure, int x, int y)
    {
        // Starts at float.MaxValue so the first block always lowers both coordinates; the result
        // is the smallest local x and y over all blocks, the shape's lower left corner.
        var corner = new Vector3(float.MaxValue, float.MaxValue);
        foreach (Block block in figure.GetComponentsInChildren<Block>())
            corner = new Vector3(Mathf.Min(corner.x, block.transform.localPosition.x), Mathf.Min(corner.y, block.transform.localPosition.y));

        // Offsets the figure so that its lower left block lands on the cell's world position, one
        // unit lower in z; this assumes the blocks' local offsets equal world offsets.
        // HighlightFigure then shows the preview colours the asserts read.
        figure.transform.position = board[x, y].transform.position - new Vector3(corner.x, corner.y, 1);
        board.HighlightFigure(figure);
        return figure;
    }

    private static Figure Shape(Figure.Shape shape, Block.ColorType color)
    {
        Figure figure = Level.Instance.GetFigure(shape);
        figure.Color = color;
        return figure;
    }

    [Fact]
    public void DropNeedsEveryBlockOnAFreeCellInsideTheBoard()
    {
        using (var world = new World())
        {
            Board board = world.StartRound(3).Board;
            World.Fill((x, y) => x == 5 && y == 5);

            // A Stick is three wide, so from column 8 its last block hangs off the board and the
            // cells it does touch show the red highlight.
            Hold(board, Shape(Figure.Shape.Stick, Block.ColorType.Red), 8, 0);
            Assert.Equal(Palette.RedHL, board[9, 0].Sprite.color);
            // Picks the held stick among all figures by its world x.
            Assert.False(board.TryToSetFigure(Find<Figure>(f => f.transform.position.x > 500)));

            // A Cube held at [4, 4] reaches [5, 5], the one cell filled above, so the drop is
            // refused.
            Figure over = Hold(board, Shape(Figure.Shape.Cube, Block.ColorType.Red), 4, 4);
            Assert.False(board.TryToSetFigure(over));

            Figure free = Hold(board, Shape(Figure.Shape.Cube, Block.ColorType.Red), 0, 0);
            Assert.Equal(Palette.GreenDarkHL, board[0, 0].Sprite.color);
            Assert.Equal(Palette.GreenHL, board[1, 0].Sprite.color);
            // One filled cell plus the four of the cube makes 5 of 100 cells, the 0.05 below.
            Assert.True(board.TryToSetFigure(free));
            Assert.Same(free[0, 0], board[0, 0].Content);
            Assert.Equal(0.05f, board.CalculateFill());

            // Passing null clears the preview, so the cell goes back to its plain colour even
            // though it now holds a block.
            board.HighlightFigure(null);
            Assert.Equal(Palette.LightGray, board[1, 0].Sprite.color);
        }
    }

    private static Figure Find<T>(System.Predicate<Figure> match)
    {
        // Searches every Figure in the scene with the predicate; gives null when none matches.
        return System.Array.Find(Object.FindObjectsOfType<Figure>(), match);
    }

    [Fact]
    public void CleanerMayHangOverTheEdgeAndCoversBlocks()
    {
        using (var world = new World())
        {
            Board board = world.StartRound(3).Board;
            World.Fill((x, y) => x < 3 && y < 3);

            Figure cleaner = Object.Instantiate(Prefabs.Cleaner);
            cleaner.Color = Block.ColorType.Cleaner;
            Hold(board, cleaner, 0, 0);
            // Moves the cleaner along its own rotation so that it hangs past the board's lower
            // left corner.
            cleaner.transform.Translate(-58, -58, 0);
            board.HighlightFigure(cleaner);

            Assert.True(board.TryToSetFigure(cleaner));
            Assert.Null(board[1, 1].Content);
            Assert.NotNull(board[2, 1].Content);
            // Nine blocks were filled and 5 of 100 cells remain, so the cleaner removed the four
            // it covered, among them [1, 1].
            Assert.Equal(0.05f, board.CalculateFill());
            // the first cleaner of a profile on blocks needs no hint
            Assert.False(Player.Instance.CleanerTutorial);
            // One second passes so a hint dialog, if any were due, would be shown before the
            // check.
            Engine.Advance(1);
            Assert.Null(World.Find<MessageDialog>());
        }
    }

    [Fact]
    public void LockedCellsTakeOnlyAFigureThatCoversThemAll()
    {
        using (var world = new World())
        {
            Board board = world.StartRound(3).Board;
            board.LockCells(new List<Point2> { new Point2(2, 2), new Point2(3, 2), new Point2(2, 3), new Point2(3, 3) });

            // While cells are locked, a drop that covers none of them is refused.
            Assert.False(board.TryToSetFigure(Hold(board, Shape(Figure.Shape.Cube, Block.ColorType.Red), 0, 0)));
            // A ShortStick on the lock covers only part of it and is refused too; only the Cube
            // covering all four is taken.
            Assert.False(board.TryToSetFigure(Hold(board, Shape(Figure.Shape.ShortStick, Block.ColorType.Red), 2, 2)));
            Assert.True(board.TryToSetFigure(Hold(board, Shape(Figure.Shape.Cube, Block.ColorType.Red), 2, 2)));

            // Without an argument the lock is lifted, so an ordinary drop works again.
            board.LockCells();
            Assert.True(board.TryToSetFigure(Hold(board, Shape(Figure.Shape.Cube, Block.ColorType.Red), 0, 0)));
        }
    }

    [Fact]
    public void TargetsMatchBlocksOfOneColourInTheirShape()
    {
        using (var world = new World())
        {
            Board board = world.StartRound(3).Board;
            // Target 0 asks for two of shape 1, the three-long stick; target 1 is already done.
            GameSession.Instance.Targets = new List<Target> { new Target(1, 2), new Target(3, 0) };

            // a stick of two colours is no target, nor a square of a target already done
            Figure red = Hold(board, Shape(Figure.Shape.ShortStick, Block.ColorType.Red), 0, 0);
            board.TryToSetFigure(red);
            board.TryToSetFigure(Hold(board, Shape(Figure.Shape.Dot, Block.ColorType.Blue), 2, 0));
            board.TryToSetFigure(Hold(board, Shape(Figure.Shape.Cube, Block.ColorType.Green), 5, 5));
            List<int> indexes;
            // Row 0 now reads red, red, blue, which is no single-colour stick, so nothing is
            // found.
            Assert.Null(board.CheckTargets(out indexes));

            board.TryToSetFigure(Hold(board, Shape(Figure.Shape.Dot, Block.ColorType.Red), 2, 1));
            board.TryToSetFigure(Hold(board, Shape(Figure.Shape.ShortStick, Block.ColorType.Red), 0, 1));
            // Row 1 is now red across [0, 1] to [2, 1], a stick of one colour, matching target 0.
            List<Figure> found = board.CheckTargets(out indexes);

            Assert.Single(found);
            Assert.Equal(new List<int> { 0 }, indexes);
            // The count drops from 2 to 1, the matched row leaves the board while row 0 stays, and
            // the found figure holds the three matched blocks.
            Assert.Equal(1, GameSession.Instance.Targets[0].Value);
            Assert.Null(board[0, 1].Content);
            Assert.NotNull(board[0, 0].Content);
            Assert.Equal(3, found[0].GetComponentsInChildren<Block>().Length);
        }
    }
}
