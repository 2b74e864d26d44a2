/// <summary>
/// Target shapes: 3x3 templates indexed [x, y], row 0 at the bottom. Entry 0 is the full
/// square of the tutorial, entries 1..16 are the early shapes, the rest appear only after
/// Level.LateGameLevel.
/// </summary>
public static class Targets
{
    public static readonly bool[][,] All =
    {
        Parse("###", "###", "###"),

        Parse("...", "...", "###"),
        Parse("#..", "#..", "#.."),
        Parse("...", "##.", "##."),
        Parse("...", "#..", "###"),
        Parse("...", "..#", "###"),
        Parse("...", ".#.", "###"),
        Parse("...", "##.", ".##"),
        Parse("...", ".##", "##."),
        Parse("#..", "#..", "##."),
        Parse(".#.", ".#.", "##."),
        Parse("##.", "##.", "##."),
        Parse("...", "###", "###"),
        Parse("#..", "##.", "###"),
        Parse("###", "#..", "#.."),
        Parse(".#.", "###", ".#."),
        Parse("###", ".#.", ".#."),

        Parse("###", "#.#", "###"),
        Parse("#.#", ".#.", "#.#"),
        Parse("#.#", "###", "#.#")
    };

    /// <summary>
    /// Rows are given top first, '#' marks a square of the shape.
    /// </summary>
    private static bool[,] Parse(params string[] rows)
    {
        var shape = new bool[3, 3];
        for (int y = 0; y < 3; y++)
            for (int x = 0; x < 3; x++)
                shape[x, y] = rows[2 - y][x] == '#';

        return shape;
    }
}
