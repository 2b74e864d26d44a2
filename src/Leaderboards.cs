/// <summary>
/// Exposes the identifier string of the single best-score leaderboard.
/// </summary>
public static class Leaderboards
{
    public static string Best
    {
        get { return "LEADERBOARD_ID"; }
    }
}
