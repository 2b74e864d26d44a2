/// <summary>
/// Resource paths for the game's sound effects, one constant per event such as a cleared target, a
/// wrong move or a lost round. PlaceFigure is built on every read by appending Help.Random.Next(3)
/// to a shared prefix, so successive placements can pick different clips.
/// </summary>
public static class SFX
{
    public const string TargetCleared = "Audio/SFX/figure_assembled";
    public const string AllTargetsCleared = "Audio/SFX/all_targets_ok";
    public const string WrongMove = "Audio/SFX/error";
    public const string BoardAppears = "Audio/SFX/field_appears";
    public const string RoundLost = "Audio/SFX/game_lost";
    public const string StartScreen = "Audio/SFX/main_menu_appears";
    public const string BonusDropAppears = "Audio/SFX/parachute_bonus";
    public const string RotateFigure = "Audio/SFX/rotate_tile";
    public const string NoMoves = "Audio/SFX/no_more_moves";
    public const string BonusDropTapped = "Audio/SFX/parachute_bonus_caught";
    public const string MedalsScreen = "Audio/SFX/medals";
    public const string TargetAssembled = "Audio/SFX/one_figure_assembled";
    public const string PlaceCleaner = "Audio/SFX/tile_kicker";
    public static string PlaceFigure
    {
        get { return "Audio/SFX/tile_onto_field_" + Help.Random.Next(3); }
    }
}
