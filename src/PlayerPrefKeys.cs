/*
 * Holds the PlayerPrefs key strings shared across scenes, so the code that writes a saved value
 * and the code that reads it use the same key.
 */
using UnityEngine;

public static partial class PlayerPrefKeys
{
	/// <summary>
	/// There are twenty entries, and index i holds the key for level i + 1. For example, index 0 is
	/// "Level 1" and index 19 is "Level 20".
	/// </summary>
	public static string[] levelScoresKeys = {"Level 1", "Level 2", "Level 3", 
											  "Level 4", "Level 5", "Level 6",
											  "Level 7", "Level 8", "Level 9",
											  "Level 10", "Level 11", "Level 12",
											  "Level 13", "Level 14", "Level 15",
											  "Level 16", "Level 17", "Level 18",
											  "Level 19", "Level 20"};
	public static string zone1LevelUnlocked = "1-levelUnlocked";
	public static string loadLevelKey = "levelToLoad";
	/// <summary>
	/// One key for each of the four party slots. The main menu writes slot 0 before opening
	/// HowToPlay.
	/// </summary>
	public static string[] selectedGoatIndexs = {"selectedGoatIndex1","selectedGoatIndex2","selectedGoatIndex3","selectedGoatIndex4"};	
	public static string seenExplanation = "seenExplanation";
	public static string seenGoatExplanation = "seenGoatExplanation";
	public static string seenHowToPlay = "seenHowToPlay";
	public static string isFromLevel = "isFromLevel";
	public static string muted = "muted";
	public static string goatTrophy = "goatTrophy";
}
