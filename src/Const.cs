/// <summary>
/// Holds the video bonus move count and an increasing list of medal scores.
/// </summary>
public static class Const
{
    public const int MOVES_VIDEO_BONUS = 5;

    public static readonly int[] MEDALS_SCORES = new[]
    {
        3,
        5,
        10,
        15,
        20,
        30,
        40,
        50,
        60,
        70,
        80,
        100
    };
}
