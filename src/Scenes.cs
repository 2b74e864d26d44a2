/*
 * Holds the game's scene names as string constants, so every caller uses the same spelling for
 * each scene.
 */
using UnityEngine;

public static class Scenes
{
	public const string StartScreen = "StartScreen";
	public const string Gameplay = "Gameplay";
	public const string Medals = "Medals";
	public const string RoundUpSplash = "RoundUpSplash";
	public const string LoseSplash = "LoseSplash";
}
