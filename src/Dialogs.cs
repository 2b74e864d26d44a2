/*
 * Names the dialogs as string constants; Tutorial passes Message to DialogManager when opening
 * dialogs.
 */
using UnityEngine;

public static class Dialogs
{
	public const string Options = "Options";
	public const string MovesOut = "MovesOut";
	public const string BonusCleaner = "BonusCleaner";
	public const string Message = "Message";
}
