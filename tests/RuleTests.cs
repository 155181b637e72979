/*
 * Checks the rules under the jobs by loading real scenes through Game and then calling the
 * scripts' own classes directly. Some tests build GoatManager or NotificationManager themselves
 * from a loaded level's LevelController. Many force an outcome by calling ApplyDamage or raising
 * HitPoints rather than playing it out.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the jobs rest on, each group through the scripts' own code in a built scene.
/// </summary>
public class RuleTests {

	/// <summary>
	/// Each row sits at or near a boundary: Jeff at 2999 experience is still level 1, while the
	/// level-up test below expects 3000 to reach level 2.
	/// </summary>
	[Theory]
	[InlineData("Jeff", 2999f, 1)]
	[InlineData("Coach David", 6000f, 3)]
	[InlineData("Renzo", 5999f, 2)]
	[InlineData("Striker", 2000f, 2)]
	[InlineData("Nina", 2500f, 2)]
	[InlineData("Tommy", 9000f, -1)]
	public void GoatLevelFollowsItsTypesThresholds(string goat, float experience, int level) {
		Engine.Reset();
		PlayerPrefs.SetFloat(goat + "Exp", experience);
		Assert.Equal(level, GoatUtility.GetGoatLevel(goat));
	}

	/// <summary>
	/// A GoatManager made in a loaded level (where the goat prefabs are) for the party saved.
	/// </summary>
	static GoatManager Manager(string party, params object[] prefs) {
		// The level loads with an empty party and the slots are written only afterwards, so the
		// GoatManager built from the level's starting positions is what reads this party.
		Game.Level(0, "", prefs);
		string[] goats = party.Split(',');
		for (int i = 0; i < goats.Length; i++) {
			PlayerPrefs.SetString(PlayerPrefKeys.selectedGoatIndexs[i], goats[i]);
		}
		return new GoatManager(Game.All<LevelController>()[0].startingPositions);
	}

	/// <summary>
	/// AddGoat is expected to fill the first none slot and to return false once all four are taken.
	/// For example, Jeff,none,Renzo becomes Jeff,Striker,Renzo,none.
	/// </summary>
	[Theory]
	[InlineData("Jeff,none,Renzo", 1)]
	[InlineData("none,Pepper", 0)]
	[InlineData("Jeff,Pepper,Renzo,Nina", -1)]
	public void AddGoatTakesTheFirstFreeSlot(string party, int slot) {
		GoatManager manager = Manager(party);
		string[] goats = party.Split(',');
		Assert.Equal(goats.Count(g => g != "none"), Game.All<Goat>().Length);
		Assert.Equal(slot >= 0, manager.AddGoat("Striker"));
		string[] expected = goats.Concat(Enumerable.Repeat("none", 4 - goats.Length)).ToArray();
		if (slot >= 0) {
			expected[slot] = "Striker";
		}
		Assert.Equal(expected, Game.Party());
	}

	/// <summary>
	/// The earlier experience is saved before the manager is made and the later one after, so a
	/// notice is expected only for a rise. For example, 0 to 2999 keeps Jeff at level 1 with none,
	/// while 0 to 3000 gives one for level 2.
	/// </summary>
	[Theory]
	[InlineData(0f, 2999f, 0)]
	[InlineData(0f, 3000f, 2)]
	public void LevelUpNoticesOnlyForARise(float before, float after, int level) {
		GoatManager manager = Manager("Jeff", "JeffExp", before);
		PlayerPrefs.SetFloat("JeffExp", after);
		LevelUpNotificationParameters[] notes = manager.addLevelUpNotifications().Cast<LevelUpNotificationParameters>().ToArray();
		Assert.Equal(level == 0 ? 0 : 1, notes.Length);
		if (level > 0) {
			Assert.Equal("Jeff", notes[0].goatName);
			Assert.Equal(level, notes[0].goatLevel);
		}
	}

	/// <summary>
	/// Level 1 holds a squirrel, wood and a cage. Jeff's turn runs while the squirrels and parts
	/// (clear) and the cage are broken or left; the level ends when his turn does, or with a
	/// second goat left once all is broken.
	/// </summary>
	[Theory]
	[InlineData(1, true, false, 0, 0)]
	[InlineData(1, false, true, 0, 0)]
	[InlineData(1, true, true, 500, 5)]
	[InlineData(2, true, true, 0, 0)]
	public void LevelEndKeepsOnlyWhatWasEarned(int party, bool clear, bool cage, int highScore, int unlocked) {
		// Party 1 is Jeff alone and 2 adds Nina, so Party()[party] is the first slot after the
		// party, where a freed goat is expected.
		Game.Level(1, party == 1 ? "Jeff" : "Jeff,Nina", "highScore1", highScore, PlayerPrefKeys.zone1LevelUnlocked, unlocked);
		string caged = Game.All<LevelController>()[0].goatToUnlockName;
		Game.Select("Jeff");
		// What is to stay is made too strong for Jeff's run to break.
		foreach (MachinePart part in Game.All<MachinePart>()) {
			if (part is LockedGoat ? cage : clear) {
				part.ApplyDamage(1000);
			} else {
				part.HitPoints = 1e6f;
			}
		}
		bool won = clear && cage;
		Assert.True(Game.Until(() => Game.Find("LevelEndNotification") != null || Game.Find("GoatUnlockedNotification") != null), "no level end");
		// A win must show GoatUnlockedNotification first, and its ok is clicked before the end
		// score is read.
		Assert.Equal(won, Game.Find("GoatUnlockedNotification") != null);
		if (won) {
			Game.Click("ok");
		}
		int points = int.Parse(Game.Find("endScore").GetComponent<GUIText>().text);
		// The stored high score is the larger of old and new: the row preloaded with 500 keeps 500
		// unless this run scored more.
		Assert.Equal(Math.Max(highScore, points), PlayerPrefs.GetInt("highScore1", 0));
		// A win raises zone1LevelUnlocked to at least 2, so the row already at 5 stays at 5; a
		// loss leaves it unchanged.
		Assert.Equal(won ? Math.Max(unlocked, 2) : unlocked, PlayerPrefs.GetInt(PlayerPrefKeys.zone1LevelUnlocked, 0));
		// Level 1's goat trophy is expected only for a win with Nina still unused.
		Assert.Equal(won && party > 1 ? 1 : 0, PlayerPrefs.GetInt(PlayerPrefKeys.goatTrophy + "1", 0));
		Assert.Equal(won ? 1 : 0, PlayerPrefs.GetInt(caged + "Lock", 0));
		Assert.Equal(won ? caged : "none", Game.Party()[party]);
	}

	[Theory]
	[InlineData(-1, true)]
	[InlineData(1, false)]
	public void ExplanationShowsOnceWhenOnlyPartsAreLeft(int seen, bool shown) {
		// seenExplanation at -1 should bring the explanation once only parts remain after Jeff's
		// turn, and both rows end with it stored as 1.
		Game.Level(1, "Jeff,Nina", PlayerPrefKeys.seenExplanation, seen);
		Game.Select("Jeff");
		foreach (MachinePart part in Game.All<MachinePart>()) {
			if (part is Squirrel) {
				part.ApplyDamage(1000);
			} else {
				part.HitPoints = 1e6f;
			}
		}
		Assert.True(Game.Until(() => Game.Shown("Jeff\n+")), "no turn end");
		Assert.Equal(shown, Game.Find("LevelExplanationNotification") != null);
		Assert.Equal(1, PlayerPrefs.GetInt(PlayerPrefKeys.seenExplanation, 0));
	}

	[Fact]
	public void NotificationQueuesOpenTheirNextOnClose() {
		Game.Level(0, "Jeff");
		LevelController level = Game.All<LevelController>()[0];
		NotificationManager notes = new NotificationManager(level.levelEndNotification, level.pointNotification,
			level.levelUpNotification, level.goatUnlockedNotification, level.levelExplanationNotification);
		notes.AddNotification(new LevelUpNotificationParameters("Jeff", 2));
		notes.AddNotification(new LevelUpNotificationParameters("Nina", 3));
		notes.AddPointNotification(new PointNotificationParameters("Renzo", 50));
		notes.AddPointNotification(new PointNotificationParameters("Striker", 25));
		level.StartCoroutine(notes.DisplayNotifications());
		level.StartCoroutine(notes.DisplayPointNotifications());
		Game.Frames(1);
		Assert.True(Game.Shown("Jeff is now level\n2") && Game.Shown("Renzo\n+50 points"));
		Assert.False(Game.Shown("Nina") || Game.Shown("Striker"));
		// After 2.5 seconds the point queue has moved on by time alone while the level-up notice
		// still waits; only ok replaces Jeff's notice with Nina's.
		Game.Wait(2.5f);
		Assert.True(Game.Shown("Striker\n+25 points") && Game.Shown("Jeff is now"));
		Game.Click("ok");
		Assert.True(Game.Shown("Nina is now level\n3") && !Game.Shown("Jeff is now"));
	}

	[Theory]
	[InlineData("", "Nina,Jeff", "Jeff,Nina,none,none")]
	[InlineData("Jeff,Pepper", "Jeff", "Pepper,none,none,none")]
	[InlineData("", "", "none,none,none,none")]
	public void GoatSelectionSavesAtMostFourInTileOrder(string saved, string clicks, string party) {
		// Saved names become slot prefs in order, plus explanation seen and four unlocks. Clicking
		// Nina then Jeff saves Jeff,Nina in tile order; clicking a saved Jeff removes him and
		// moves Pepper to slot 0; no clicks leave all four none.
		string[] restored = saved.Split(',', StringSplitOptions.RemoveEmptyEntries);
		object[] prefs = restored.SelectMany((g, i) => new object[] {PlayerPrefKeys.selectedGoatIndexs[i], g}).Concat(new object[] {
			PlayerPrefKeys.seenGoatExplanation, 1, "PepperLock", 1, "RenzoLock", 1, "NinaLock", 1, "StrikerLock", 1}).ToArray();
		Game.Start("goatSelect", prefs);
		foreach (string goat in clicks.Split(',', StringSplitOptions.RemoveEmptyEntries)) {
			Game.Click(goat);
		}
		Game.Click("ok");
		Assert.Equal(party.Split(','), Game.Party());
		bool none = party.StartsWith("none");
		Assert.Equal(none ? "goatSelect" : "levelSelect", Engine.CurrentScene);
		Assert.Equal(none, Game.Find("selectNotification") != null);
	}

	[Theory]
	[InlineData(100, 0)]
	[InlineData(999, 3)]
	public void LevelSelectCapsScoresAndLocksTheRest(int score, int unlocked) {
		// The score is set for the last unlocked level and is expected to be capped at
		// levelScoresMax and shown as score/max, with the gold squirrel only at the cap.
		Game.Start("levelSelect", "highScore" + unlocked, score, PlayerPrefKeys.zone1LevelUnlocked, unlocked, PlayerPrefKeys.loadLevelKey, unlocked);
		Game.Wait(1);
		int max = LevelUtility.levelScoresMax[unlocked];
		Transform icon = Game.Find(LevelUtility.levelNames[unlocked]).transform;
		Assert.Equal(Math.Min(score, max), PlayerPrefs.GetInt("highScore" + unlocked, 0));
		Assert.Equal(Math.Min(score, max) + "/" + max, icon.Find("Score").GetComponent<TextMesh>().text);
		Assert.Equal(score >= max, icon.Find("GoldSquirrel").renderer.enabled);
		string next = LevelUtility.levelNames[unlocked + 1];
		Assert.Equal("lock", Game.Drawn(next));
		Assert.False(Game.Find(next).transform.Find("Score").renderer.enabled);
		Game.Click(next);
		Assert.Equal("levelSelect", Engine.CurrentScene);
	}

	[Theory]
	[InlineData("levelSelect", 400, 512, 650)]
	[InlineData("Level Intro E", 480, 700, 400)]
	public void ClickAfterADragLeavesTheCamera(string scene, float dragEnd, float x, float y) {
		// Once a drag has settled the camera, a click at the given point must leave the camera's x
		// where the drag left it.
		Game.Start(scene, PlayerPrefKeys.loadLevelKey, 0, PlayerPrefKeys.selectedGoatIndexs[0], "Jeff");
		Game.Wait(3);
		Game.Drag(new Vector3(600, 400, 0), new Vector3(dragEnd, 400, 0));
		Game.Wait(2);
		float before = Camera.main.transform.position.x;
		Game.Click(x, y);
		Game.Wait(2);
		Assert.Equal(before, Camera.main.transform.position.x);
	}

	[Fact]
	public void LevelSelectScrollsToTheLastLevelPlayedAndADragReleasesTheButtons() {
		// With loadLevelKey at 5 the camera is expected to be still between 1 and end - 1 when
		// levelSelect opens, and at spacing times 5 one second later.
		Game.Start("mainMenu", PlayerPrefKeys.seenHowToPlay, 1, PlayerPrefKeys.loadLevelKey, 5);
		Game.Wait(2);
		Game.Click("go");
		LevelSelectController select = Game.All<LevelSelectController>()[0];
		float end = select.spacing * 5;
		Assert.InRange(Camera.main.transform.position.x, 1, end - 1);
		Game.Wait(1);
		Assert.Equal(end, Camera.main.transform.position.x);
		Game.Drag(new Vector3(600, 400, 0), Game.Point("goats"));
		Assert.Equal("levelSelect", Engine.CurrentScene);
		Assert.Equal("goatSelectUnpressed", Game.Find("goats").GetComponent<GUITexture>().texture.name);
	}

	[Theory]
	[InlineData("menu", "mainMenu")]
	[InlineData("goats", "goatSelect")]
	public void LevelSelectButtonsOpenTheirScenes(string button, string scene) {
		Game.Start("levelSelect");
		Game.Click(button);
		Assert.Equal(scene, Engine.CurrentScene);
	}

	[Theory]
	[InlineData(1f, 3, 6f, 0)]
	[InlineData(2f, 1, 4f, 0)]
	[InlineData(6f, 1, 0f, 1)]
	[InlineData(10f, 3, -24f, 1)]
	public void PartsIgnoreSmallHitsAndGivePointsOnce(float damage, int hits, float left, int awards) {
		Game.Level(0, "Jeff");
		MachinePart part = Game.All<MachinePart>().First(p => p.GetType() == typeof(MachinePart));
		part.HitPoints = 6;
		float points = 0;
		part.AddPoints += amount => points += amount;
		for (int i = 0; i < hits; i++) {
			part.ApplyDamage(damage);
		}
		Assert.Equal(left, part.HitPoints);
		Assert.Equal(awards * part.PointAward, points);
		Game.Frames(1);
		Assert.Equal(awards == 0, part != null);
	}

	[Fact]
	public void AHardHitBreaksThePlatformsHinge() {
		// Renzo's shot at the platform is expected to break its hinge and drop it more than one
		// unit while the motor survives.
		Motor motor = Game.LevelWith<Motor>("Renzo");
		GameObject platform = motor.movingPlatforms[0];
		float y = platform.transform.position.y;
		Game.Select("Renzo");
		Assert.NotNull(platform.GetComponent<HingeJoint>());
		Game.Lob(Game.All<ShootingGoat>()[0], platform.transform.position);
		Game.Wait(2);
		Assert.True(motor != null);
		Assert.Null(platform.GetComponent<HingeJoint>());
		Assert.True(platform.transform.position.y < y - 1);
	}

	[Theory]
	[InlineData(0, 50, true, "next", "Level Intro F")]
	[InlineData(0, 100, false, "next", "Level Intro F")]
	[InlineData(0, 50, false, "reset", "Level Intro E")]
	[InlineData(49, 50, true, "next", "EndScene")]
	[InlineData(3, 50, false, "back", "levelSelect")]
	public void LevelEndButtonsOpenTheirScenes(int level, int points, bool won, string button, string scene) {
		Game.Level(level, "Jeff");
		GameObject o = UnityEngine.Object.Instantiate(Game.All<LevelController>()[0].levelEndNotification) as GameObject;
		LevelEndNotification note = o.GetComponent<LevelEndNotification>();
		note.setupNotification(new LevelEndNotificationParameters(level, points, 100, points, won, false));
		note.showNotification();
		// Next is expected when the level was won or the points reach the 100 passed as maximum,
		// with reset shown otherwise; level 49 goes on to EndScene.
		bool next = won || points == 100;
		Assert.Equal(next, Game.Gui("next"));
		Assert.Equal(!next, Game.Gui("reset"));
		Game.Click(button);
		Assert.Equal(2, Engine.ScenesLoaded.Count);
		Assert.Equal(scene, Engine.CurrentScene);
		if (button == "next" && scene != "EndScene") {
			Assert.Equal(level + 1, PlayerPrefs.GetInt(PlayerPrefKeys.loadLevelKey, -1));
		}
	}

	[Fact]
	public void PauseStopsTimeAndAttacksUntilOptionsAgain() {
		Game.Level(0, "Jeff");
		Game.Select("Jeff");
		GameObject jeff = Game.Find("Jeff1");
		Game.Click("options");
		Assert.Equal(0, Time.timeScale);
		// Aiming while paused must not produce a TargetEffect, and a second options click unpauses
		// and hides back and reset.
		Game.Aim(jeff.transform.position.x + 10, jeff.transform.position.y + 2);
		Assert.Null(Game.Find("TargetEffect"));
		Game.Click("options");
		Assert.Equal(1, Time.timeScale);
		Assert.False(Game.Gui("back") || Game.Gui("reset"));
		Game.Click("options");
		Game.Click("reset");
		Assert.Equal(LevelUtility.levelNames[0], Engine.CurrentScene);
		Assert.Equal(2, Engine.ScenesLoaded.Count);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void TutorialGoatIsSelectedOnlyOnce() {
		Game.Start("Tutorial", PlayerPrefKeys.isFromLevel, 1);
		Assert.True(Game.Until(() => Game.Shown("Knock it down")));
		Game.Click("ok");
		Assert.True(Game.Until(() => Game.Shown("Tap the goat")));
		Game.Click("TutorialGoat");
		Assert.True(Game.Until(() => Game.Gui("target")));
		Game.Click("target");
		// A second click on the goat after its target is used must not select it again. After
		// three seconds no target shows and nothing is logged.
		Game.Click("TutorialGoat");
		Game.Wait(3);
		Assert.False(Game.Gui("target"));
		Assert.Empty(Engine.Logs);
	}

	[Fact]
	public void LevelMusicStartsWhenALevelOpensDuringTheMenuFadeIn() {
		Game.Start("mainMenu", PlayerPrefKeys.seenHowToPlay, 1);
		Game.Click("go");
		// The level is clicked straight after go, with no wait for the menu, and its music must
		// still start within three seconds.
		Game.Click(LevelUtility.levelNames[0]);
		Game.Wait(3);
		Assert.Contains("levelMusic", Engine.Sounds);
	}
}
