/*
 * Holds asset paths for the regular and bold Nunito fonts as string constants.
 */
using UnityEngine;

public static class Fonts
{
	public const string Nunito = "Fonts/Nunito-Regular";
	public const string NunitoBold = "Fonts/Nunito-Bold";
}
