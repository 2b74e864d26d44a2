/// <summary>
/// Holds the asset path of the start screen's background music track as a string constant.
/// </summary>
public static class BGM
{
	public const string StartScreen = "Audio/BGM/Cubica_MenuTheme_V2";
}
