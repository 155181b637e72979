/*
 * PlayerPrefs key strings; musicMute holds MusicManager's mute flag as 1 or 0.
 */
using UnityEngine;

public static partial class PlayerPrefKeys {

	public static readonly string musicMute = "MusicMute";
	public static readonly string fxMute = "FxMute";

	public static readonly string canGoToLevels = "CanGoToLevels";

	public static readonly string introCutScene = "IntroCutScene";
}
