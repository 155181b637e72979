using UnityEngine;

/// <summary>
/// Static per-level data; both arrays are indexed by the same level number.
/// </summary>
public class LevelUtility {

	//change the number if you add a new level
	public static int[] levelScoresMax = new int[]{
			145,
			155,
			175,
			240,
			245,
			260,
			280,
			280,
			360,
			230,
			300,
			295,
			320,
			450,
			430,
			330,
			295,
			515,
			360,
			600,
			390,
			440,
			460,
			530,
			590,
			575,
			390,
			380,
			550,
			675,
			625,
			620,
			500,
			540,
			380,
			480,
			510,
			720,
			410,
			750,
			410,
			570,
			640,
			630,
			880,
			760,
			750,
			1060,
			770,
			680
		};
	
	//The scene names of the levels in order
	public static string[] levelNames = new string[]{
		"Level Intro E", //0
		"Level Intro F",
		"Level Intro G",
		"Level Intro A",
		"Level Intro B",
		"Level Intro C",
		"Level Intro D",
		"Level 2",
		"Easy1",
		"Level Easy Puzzle A",
		"Level Easy Puzzle B",
		"Level Easy A",
		"Level Easy B",
		"Level Easy C",
		"Level Easy D",
		"Level 6", //15
		"Level 12",
		"Level 7",
		"Level 13",
		"Level 15",
		"Level 11",
		"Level 21",
		"Level 17",
		"Level 18",
		"Level 19",
		"Level 20",
		"Level 9",
		"Level 16",
		"Robin 1",
		"Robin 3",
		"Robin 2",
		"Robin 4",
		"Robin 7",
		"Robin 5",
		"Casey 1",
		"Robin 6",
		"Robin 8",
		"Robin 9",
		"Robin 11",
		"JordansNotSoGiantTower",
		"Forcefield 1",
		"Forcefield 2",
		"Forcefield 3",
		"Forcefield 4",
		"Forcefield 6",
		
		//can be whatever, but the order has to be chosen so that the player is introduced to 
		//objects, tools, and concepts in the correct ways
		"Casey 2",
		"Casey 3",
		
		"Forcefield 9",
		"Forcefield 10",
		"Forcefield 5"
	};		
}
