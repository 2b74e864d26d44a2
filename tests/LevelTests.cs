/*
 * Checks how Level reads its XML settings and what it derives from them: the values shipped with
 * the game, fallback and clamping on bad input, turns and cleaner steps per round, and weighted
 * figure draws. Each test builds a World first, and that is what gives Level.Instance its loaded
 * config. Read then feeds more XML into that same instance, so values it cannot parse keep what
 * was loaded before.
 */
using System.IO;
using System.Xml;
using Xunit;

public class LevelTests
{
    private static void Read(Level level, string xml)
    {
        level.Deserialize(XmlReader.Create(new StringReader(xml)));
    }

    [Fact]
    public void ConfigShippedWithTheGameIsRead()
    {
        using (var world = new World())
        {
            Level level = Level.Instance;

            Assert.Equal(5, level.DifficultyStep);
            Assert.Equal(20, level.LateGameLevel);
            Assert.Equal(3, level.StartedColors);
            Assert.Equal(0.5f, level.BonusCleanerFieldFill);
            Assert.DoesNotContain(world.Log, line => line.Contains("does not found"));
        }
    }

    [Fact]
    public void BadValuesFallBackAndColoursAreClamped()
    {
        using (new World())
        {
            Level level = Level.Instance;
            Read(level, "<Config><StartedTurns>many</StartedTurns><DifficultyStep>7</DifficultyStep>" +
                        "<StartedColors>12</StartedColors><MaximumColors>0</MaximumColors>" +
                        "<BonusCleanerFieldFill>half</BonusCleanerFieldFill><Unknown />" +
                        "<CleanerMinLevel>6</CleanerMinLevel></Config>");

            // An unparsable "many" leaves 30 in place and a parsed 7 is taken as is. 12 started
            // colours come back as 7, and 0 maximum colours as 1. The unknown empty element is
            // skipped and reading goes on, because CleanerMinLevel after it still becomes 6.
            Assert.Equal(30, level.StartedTurns);
            Assert.Equal(7, level.DifficultyStep);
            Assert.Equal(7, level.StartedColors);
            Assert.Equal(1, level.MaximumColors);
            Assert.Equal(0.5f, level.BonusCleanerFieldFill);
            Assert.Equal(6, level.CleanerMinLevel);
        }
    }

    [Fact]
    public void TurnsPerRound()
    {
        using (new World())
        {
            Level level = Level.Instance;

            // Rounds 1 to 3 share 40 turns, then 50 and 70, and round 20 expects 30 + 15 × 19 =
            // 315. The cleaner step drops from 20 to 10 at round 20, the same value as the shipped
            // LateGameLevel.
            Assert.Equal(40, level.GetTurnsForLevel(1));
            Assert.Equal(40, level.GetTurnsForLevel(2));
            Assert.Equal(40, level.GetTurnsForLevel(3));
            Assert.Equal(50, level.GetTurnsForLevel(4));
            Assert.Equal(70, level.GetTurnsForLevel(5));
            Assert.Equal(30 + 15 * 19, level.GetTurnsForLevel(20));
            Assert.Equal(20, level.GetCleanerStep(19));
            Assert.Equal(10, level.GetCleanerStep(20));
        }
    }

    [Fact]
    public void FigureWeightsPickTheShapes()
    {
        using (new World())
        {
            Level level = Level.Instance;
            // The sum of the weights stays the one loaded (10), so draws past the new weights
            // fall back to the L block.
            Read(level, "<Config><Figures><BackLBlock>0</BackLBlock><LBlock>0</LBlock><SBlock>0</SBlock>" +
                        "<ZBlock>0</ZBlock><TBlock>0</TBlock><Stick>0</Stick><Dot>0</Dot><Corner>0</Corner>" +
                        "<Cube>2</Cube><ShortStick>zero</ShortStick></Figures><StartedTurns>33</StartedTurns></Config>");

            int cubes = 0, shortSticks = 0, lBlocks = 0;
            for (int i = 0; i < 400; i++)
            {
                Figure figure = level.GetFigure(false);
                // Shapes are told apart by filled cells: [1,1] with [0,1] is the cube, [2,1] the L
                // block, and [1,0] without [2,0] or [0,1] the short stick. Any other shape has
                // weight 0 and fails the test.
                if (figure[1, 1] != null && figure[0, 1] != null) cubes++;
                else if (figure[2, 1] != null) lBlocks++;
                else if (figure[1, 0] != null && figure[2, 0] == null && figure[0, 1] == null) shortSticks++;
                else Assert.Fail("a shape of weight 0 came");
            }

            Assert.Equal(33, level.StartedTurns);
            // Over 400 draws the ranges take in about 80, 40 and 280, roughly 2, 1 and 7 parts of
            // the total 10.
            Assert.InRange(cubes, 50, 110);
            Assert.InRange(shortSticks, 20, 65);
            Assert.InRange(lBlocks, 240, 330);
        }
    }
}
