/*
 * Drives each player-facing job end to end through the Game helper. A test builds its scene with
 * Game.Start, Game.Level or Game.LevelWith, each of which resets the engine and writes the given
 * prefs before loading. It then feeds host-style clicks, drags, taps and frame waits, and checks
 * what the job leaves in scene objects, on-screen texts, saved PlayerPrefs and the engine's
 * records of scenes, logs, URLs, sounds and screenshots.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// One test per job of the game: the job's scene built by the host's builder, driven by input,
/// checked on what the job produces.
/// </summary>
public class JobTests {

	/// <summary>
	/// With seenHowToPlay at -1 the go button is expected to send a first-time player to HowToPlay
	/// rather than levelSelect. Either way into HowToPlay must set isFromLevel and save Jeff in
	/// party slot 0.
	/// </summary>
	[Theory]
	[InlineData("go", -1, "HowToPlay")]
	[InlineData("go", 1, "levelSelect")]
	[InlineData("howToPlay", 1, "HowToPlay")]
	[InlineData("info", 1, "infoScreen")]
	public void MainMenuButtonsOpenTheirScenes(string button, int seenHowToPlay, string scene) {
		Game.Start("mainMenu", PlayerPrefKeys.seenHowToPlay, seenHowToPlay);
		Game.Click(button);
		Assert.Equal(scene, Engine.CurrentScene);
		if (scene == "HowToPlay") {
			Assert.Equal(1, PlayerPrefs.GetInt(PlayerPrefKeys.isFromLevel, 0));
			Assert.Equal("Jeff", PlayerPrefs.GetString(PlayerPrefKeys.selectedGoatIndexs[0], "none"));
		}
	}

	/// <summary>
	/// Clicks land anywhere on screen; the picture's texture name changes on each of the first
	/// three, and the fourth opens the Tutorial.
	/// </summary>
	[Fact]
	public void HowToPlayShowsEachPictureThenTheTutorial() {
		Game.Start("HowToPlay");
		GUITexture screen = Game.Find("screen").GetComponent<GUITexture>();
		foreach (string step in new[] {"step2", "step3", "step4"}) {
			Game.Click(100, 100);
			Assert.Equal(step, screen.texture.name);
		}
		Game.Click(100, 100);
		Assert.Equal("Tutorial", Engine.CurrentScene);
	}

	/// <summary>
	/// A tap on the goat while it still sits in place is expected to bring the first hint, and a
	/// second tap during that hint must leave it where it started.
	/// </summary>
	[Fact]
	public void TutorialRunsFromMachineToLevelSelect() {
		Game.Start("Tutorial", PlayerPrefKeys.isFromLevel, 1);
		GameObject goat = Game.Find("TutorialGoat");
		Vector3 tree = goat.transform.position;
		Game.Touch(Game.Point("TutorialGoat"));
		Assert.True(Game.Until(() => Game.Shown("Knock it down")));
		Game.Touch(Game.Point("TutorialGoat"));
		Assert.Equal(tree, goat.transform.position);
		Game.Click("ok");
		Assert.True(Game.Until(() => Game.Shown("Tap the goat")));
		Game.Click("TutorialGoat");
		Assert.True(Game.Until(() => Game.Gui("target")));
		Game.Click("target");
		Assert.NotNull(Game.Find("TargetEffect"));
		Assert.True(Game.Until(() => Game.Shown("Well done")));
		Game.Click("ok");
		Assert.True(Game.Until(() => Game.Shown("Free caged goats")));
		Game.Click("ok");
		Assert.Equal("levelSelect", Engine.CurrentScene);
		Assert.Equal(1, PlayerPrefs.GetInt(PlayerPrefKeys.seenHowToPlay, 0));
		Assert.Empty(Engine.Logs);
	}

	[Fact]
	public void InfoScreenOpensThreeLinksAndGoesBack() {
		Game.Start("infoScreen");
		foreach (string link in new[] {"websiteTexture", "facebookTexture", "briveniaTexture"}) {
			Game.Click(link);
		}
		Assert.Equal(3, Engine.Urls.Distinct().Count());
		Assert.Equal("infoScreen", Engine.CurrentScene);
		Game.Click("backTexture");
		Assert.Equal("mainMenu", Engine.CurrentScene);
	}

	[Fact]
	public void GoatSelectionSavesUpToFourGoats() {
		// The four Lock prefs open those goats while Gunther stays locked; the goat explanation is
		// expected on first entry and marked seen at once.
		Game.Start("goatSelect", "PepperLock", 1, "RenzoLock", 1, "NinaLock", 1, "StrikerLock", 1);
		Assert.True(Game.Shown("Choose your goats"));
		Assert.Equal(1, PlayerPrefs.GetInt(PlayerPrefKeys.seenGoatExplanation, 0));
		Game.Click("okButton");
		Assert.False(Game.Shown("Choose your goats"));
		Assert.Equal("lock", Game.Drawn("Gunther"));
		foreach (string goat in new[] {"Jeff", "Pepper", "Renzo", "Striker", "Nina"}) {
			Game.Click(goat);
		}
		Game.Click("ok");
		Assert.Equal("levelSelect", Engine.CurrentScene);
		Assert.Equal(new[] {"Jeff", "Pepper", "Renzo", "Striker"}, Game.Party());
	}

	[Fact]
	public void LevelSelectShowsScoresAndOpensATappedLevel() {
		// A high score of 145 on level 0 with its trophy is expected to show 145/145 and both gold
		// markers, while zone1LevelUnlocked at 1 keeps level 2 locked.
		Game.Start("levelSelect", "highScore0", 145, PlayerPrefKeys.goatTrophy + "0", 1, PlayerPrefKeys.zone1LevelUnlocked, 1);
		Assert.True(Game.Shown("145/145"));
		Assert.True(Game.Find("GoldSquirrel").renderer.enabled);
		Assert.True(Game.Find("GoldGoat").renderer.enabled);
		Assert.Equal("lock", Game.Drawn(LevelUtility.levelNames[2]));
		Vector3 second = Game.Point(LevelUtility.levelNames[1]);
		// A drag that starts on a level icon must scroll without opening it; only the later click
		// loads the level and records its index.
		Game.Drag(second, second + new Vector3(-300, 0, 0));
		Assert.Equal("levelSelect", Engine.CurrentScene);
		Game.Click(LevelUtility.levelNames[1]);
		Assert.Equal(LevelUtility.levelNames[1], Engine.CurrentScene);
		Assert.Equal(1, PlayerPrefs.GetInt(PlayerPrefKeys.loadLevelKey, -1));
	}

	[Fact]
	public void PlayingATurnScoresAndFreesTheNextGoat() {
		// Two goats in the party place two goats; the turn counts once a points notice for Jeff
		// appears and the score text no longer reads 0/145.
		Game.Level(0, "Jeff,Pepper");
		Assert.Equal(2, Game.All<Goat>().Length);
		Game.Select("Jeff");
		Game.Attack("Jeff");
		Assert.True(Game.Until(() => Game.Shown("Jeff\n+")), "no turn points");
		Assert.DoesNotContain("0/145", Game.Texts());
		Game.Select("Pepper");
		Assert.DoesNotContain(Engine.Logs, l => l.Contains("Exception"));
	}

	[Theory]
	[InlineData("Renzo", "Bullet")]
	[InlineData("Nina", "Fireball")]
	[InlineData("Striker", "LightningBolt")]
	public void EachGoatAttacks(string goat, string attack) {
		// Attack reports whether the named projectile appeared at any point of the turn, and the
		// points notice must not read zero.
		Game.Level(1, goat);
		Game.Select(goat);
		Assert.True(Game.Attack(goat, attack), "no " + attack);
		Assert.True(Game.Until(() => Game.Shown(goat + "\n+")), "no turn points");
		Assert.DoesNotContain(goat + "\n+0 points", Game.Texts());
		Assert.DoesNotContain(Engine.Logs, l => l.Contains("Exception"));
	}

	[Fact]
	public void SpecialPartsDoWhatTheyAreFor() {
		// Each part is tried in the first level that holds one, and every LevelWith reloads. A
		// destroyed Unity object compares equal to null, which is what the waits check.
		WoodenPart wood = Game.LevelWith<WoodenPart>("Jeff");
		wood.Ignite();
		Assert.NotNull(Game.Find("Fire"));
		Assert.True(Game.Until(() => wood == null, 3));

		IndestructableMovingPart boulder = Game.LevelWith<IndestructableMovingPart>("Jeff");
		boulder.ApplyDamage(1000);
		Game.Frames(2);
		Assert.True(boulder != null);

		LockedGoat cage = Game.LevelWith<LockedGoat>("Jeff");
		cage.ApplyDamage(1000);
		Assert.True(Game.Until(() => cage == null, 5));

		KeyBlock key = Game.LevelWith<KeyBlock>("Jeff");
		// The force-field parts are gathered before the key breaks, so they can still be checked
		// once the key itself is gone.
		GameObject[] fields = key.forceFields.SelectMany(f => f.GetComponent<ForceField>().parts).ToArray();
		key.ApplyDamage(1000);
		Assert.True(Game.Until(() => fields.All(f => f == null), 3));

		Motor motor = Game.LevelWith<Motor>("Jeff");
		GameObject platform = motor.movingPlatforms[0];
		float y = platform.transform.position.y;
		motor.ApplyDamage(1000);
		Game.Wait(1);
		Assert.Null(platform.GetComponent<HingeJoint>());
		Assert.True(platform.transform.position.y < y - 1);
	}

	[Fact]
	public void LevelWonWithAGoatLeftGivesTrophiesAndBonus() {
		Game.Level(0, "Jeff,Pepper");
		Game.Select("Jeff");
		// Breaking every part ends the level with Pepper unused, which is expected to give
		// Pepper's +50 bonus, the extra label, a saved high score equal to the shown end score,
		// the next level unlocked and level 0's trophy.
		foreach (MachinePart part in Game.All<MachinePart>()) {
			part.ApplyDamage(1000);
		}
		Assert.True(Game.Until(() => Game.Gui("next")), "no level end");
		Assert.True(Game.Shown("Pepper\n+50"));
		Assert.True(Game.All<LevelEndNotification>()[0].extraLabel.enabled);
		Assert.Equal(Game.Find("endScore").GetComponent<GUIText>().text, PlayerPrefs.GetInt("highScore0", 0).ToString());
		Assert.Equal(1, PlayerPrefs.GetInt(PlayerPrefKeys.zone1LevelUnlocked, 0));
		Assert.Equal(1, PlayerPrefs.GetInt(PlayerPrefKeys.goatTrophy + "0", 0));
		Game.Click("next");
		Assert.Equal(LevelUtility.levelNames[1], Engine.CurrentScene);
	}

	[Fact]
	public void OptionsPausesAndBackLeavesTheLevel() {
		Game.Level(0, "Jeff");
		Assert.False(Game.Gui("back"));
		Game.Click("options");
		// Options pauses with timeScale 0 and shows back and reset; leaving by back must restore
		// timeScale 1.
		Assert.Equal(0, Time.timeScale);
		Assert.True(Game.Gui("back") && Game.Gui("reset"));
		Game.Click("back");
		Assert.Equal("levelSelect", Engine.CurrentScene);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void EndSceneQuitReturnsToTheMenu() {
		Game.Start("EndScene");
		Game.Click("quit");
		Assert.Equal("mainMenu", Engine.CurrentScene);
	}

	[Fact]
	public void OneMusicPlayerKeepsItsMuteAcrossScenes() {
		Game.Start("mainMenu", PlayerPrefKeys.seenHowToPlay, 1);
		Game.Wait(1);
		Assert.Contains("menuMusic", Engine.Sounds);
		Game.Click("mute");
		Assert.Equal(1, PlayerPrefs.GetInt(PlayerPrefKeys.musicMute, 0));
		Game.Click("info");
		Game.Click("backTexture");
		// After going to info and back, the menu must still hold a single music and sound manager,
		// and the mute set earlier must carry over.
		Assert.Single(Game.All<MusicManager>());
		Assert.Single(Game.All<SoundEffectManager>());
		Assert.True(Game.All<MusicManager>()[0].audio.mute);
		Game.Click("mute");
		Assert.False(Game.All<MusicManager>()[0].audio.mute);
		Engine.Sounds.Clear();
		Game.Click("go");
		Game.Click(LevelUtility.levelNames[0]);
		Game.Wait(2);
		Assert.Contains("levelMusic", Engine.Sounds);
		Assert.Single(Game.All<MusicManager>());
	}

	[Fact]
	public void PlayShowsItsEffects() {
		Motor motor = Game.LevelWith<Motor>("Jeff");
		Material cage = Game.All<LockBlock>()[0].renderer.material;
		Assert.True(Game.Until(() => cage.GetTextureOffset("_MainTex").x > 0, 1), "the lock does not animate");
		// A right click at any point is expected to take exactly one screenshot.
		Game.Click(500, 400, 1);
		Assert.Single(Engine.Screenshots);
		Game.Select("Jeff");
		Assert.True(Game.Attack("Jeff", "TargetEffect"));
		motor.ApplyDamage(1000);
		Game.Frames(2);
		Assert.NotNull(Game.Find("Debris"));
		Assert.Equal(motor.PointAward.ToString(), Game.Find("Text").GetComponent<TextMesh>().text);
	}
}
