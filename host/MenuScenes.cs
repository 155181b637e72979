/*
 * Registers six menu scene builders. Each one creates a controller object and assigns its GUI
 * textures, texts, blank textures and prefabs to the controller's fields. goatSelect and
 * levelSelect also add a camera and place world-space tiles or icons whose positions come from the
 * loop index. There is no once-only guard here, so every build of mainMenu, infoScreen or
 * goatSelect makes its prefabs anew through Build and the methods below.
 */
using UnityEngine;

/// <summary>
/// Builders for the menu scenes: mainMenu, HowToPlay, infoScreen, goatSelect, levelSelect and
/// EndScene, with the prefabs they instantiate. Objects are named after the script fields that
/// hold them; GUI is laid out in viewport space, tiles and level icons in world space in front of
/// the camera.
/// </summary>
public static class MenuScenes {

	/// <summary>
	/// The goat tiles, in the order GoatSelectionController expects.
	/// </summary>
	static readonly string[] goatNames = {"Jeff", "Pepper", "Renzo", "Gunther", "Coach David", "Striker", "Nina", "Tommy", "Matt", "JP"};

	public static void Register() {
		Engine.RegisterScene("mainMenu", BuildMainMenu);
		Engine.RegisterScene("HowToPlay", BuildHowToPlay);
		Engine.RegisterScene("infoScreen", BuildInfoScreen);
		Engine.RegisterScene("goatSelect", BuildGoatSelect);
		Engine.RegisterScene("levelSelect", BuildLevelSelect);
		Engine.RegisterScene("EndScene", BuildEndScene);
	}

	/// <summary>
	/// The buttons stack down the centre at y = 0.62, 0.46 and 0.30, 0.16 apart. Each build of this
	/// menu makes new music and sound effect prefabs.
	/// </summary>
	static void BuildMainMenu() {
		MainMenuController menu = new GameObject("MainMenuController").AddComponent<MainMenuController>();
		menu.go = Build.Gui("go", "Menu/goUnpressed", 0.5f, 0.62f, 0.3f, 0.12f);
		menu.howToPlay = Build.Gui("howToPlay", "Menu/howToPlayUnpressed", 0.5f, 0.46f, 0.3f, 0.12f);
		menu.info = Build.Gui("info", "Menu/infoUnpressed", 0.5f, 0.3f, 0.3f, 0.12f);
		menu.mute = Build.Gui("mute", "Menu/musicOnUnpressed", 0.92f, 0.1f, 0.1f, 0.12f);
		menu.music = Build.Music();
		menu.soundEffects = Build.SoundEffects();
		menu.loadingNotification = LoadingPrefab();
	}

	static void BuildHowToPlay() {
		HowToPlayController howTo = new GameObject("HowToPlayController").AddComponent<HowToPlayController>();
		// The screen fills the whole viewport (1 × 1) and starts on the first of the four step
		// pictures.
		howTo.screen = Build.Gui("screen", "HowToPlay/step1", 0.5f, 0.5f, 1, 1);
		howTo.nextTexture = Build.Gui("nextTexture", "Menu/rightButtonUnpressed", 0.92f, 0.08f, 0.1f, 0.1f);
		howTo.explanationText = Build.Text("explanationText", "Tap anywhere to see the next picture", 0.3f, 0.95f);
		howTo.screenNames = new string[] {"step1", "step2", "step3", "step4"};
	}

	static void BuildInfoScreen() {
		InfoScreenController info = new GameObject("InfoScreenController").AddComponent<InfoScreenController>();
		info.websiteText = Build.Text("websiteText", "Website", 0.45f, 0.88f);
		info.websiteTexture = Build.Gui("websiteTexture", "Menu/infoUnpressed", 0.5f, 0.78f, 0.2f, 0.1f);
		info.socialMediaText = Build.Text("socialMediaText", "Follow us", 0.45f, 0.64f);
		info.twitterTexture = Build.Gui("twitterTexture", "Menu/twitter", 0.38f, 0.54f, 0.2f, 0.1f);
		info.facebookTexture = Build.Gui("facebookTexture", "Menu/infoUnpressed", 0.62f, 0.54f, 0.2f, 0.1f);
		info.briveniaText = Build.Text("briveniaText", "Designed by", 0.45f, 0.4f);
		info.briveniaTexture = Build.Gui("briveniaTexture", "Menu/briveniaUnpressed", 0.5f, 0.3f, 0.2f, 0.1f);
		info.backTexture = Build.Gui("backTexture", "Menu/backUnpressed", 0.08f, 0.08f, 0.12f, 0.1f);
		info.resetTexture = Build.Gui("resetTexture", "Menu/reset", 0.92f, 0.08f, 0.12f, 0.1f);
		info.color = Color.white;
		info.soundEffects = Build.SoundEffects();
	}

	/// <summary>
	/// Ten tiles in two rows of five in front of the camera, each with its label below, a border
	/// behind it and a "Selected" text above it.
	/// </summary>
	static void BuildGoatSelect() {
		// The camera sits 10 units in front of the tiles, which lie at z = 0.
		Build.MainCamera("Main Camera", new Vector3(0, 0, -10));
		GoatSelectionController select = new GameObject("GoatSelectionController").AddComponent<GoatSelectionController>();
		select.goats = new GameObject[goatNames.Length];
		select.goatLabels = new TextMesh[goatNames.Length];
		select.selectedBorders = new GameObject[goatNames.Length];
		select.selectedText = new TextMesh[goatNames.Length];
		for (int g = 0; g < goatNames.Length; g++) {
			// g % 5 gives the column, so x is -6, -3, 0, 3 or 6; the first five tiles go in the
			// row at y = 2.2 and the rest at -1.8. For example, g = 7 ("Tommy") lands at x = -6 +
			// 3 × 2 = 0 and y = -1.8.
			Vector3 at = new Vector3(-6 + 3 * (g % 5), g < 5 ? 2.2f : -1.8f, 0);
			select.goats[g] = Build.Shape(goatNames[g], at, new Vector3(2.4f, 2.4f, 0.2f), true);
			select.goatLabels[g] = Build.Mesh(goatNames[g] + "Label", "", at + new Vector3(0, -1.5f, 0));
			// The border is 0.5 farther from the camera than its tile and larger (2.8 against
			// 2.4), so it shows around the tile. It is made without a collider.
			select.selectedBorders[g] = Build.Shape(goatNames[g] + "Border", at + new Vector3(0, 0, 0.5f), new Vector3(2.8f, 2.8f, 0.1f), false);
			select.selectedText[g] = Build.Mesh(goatNames[g] + "Selected", "Selected", at + new Vector3(0, 1.4f, 0));
		}
		select.ok = Build.Gui("ok", "Menu/okUnpressed", 0.92f, 0.07f, 0.12f, 0.1f);
		select.lockTexture = Build.Tex("lock");
		select.questionMarkTexture = Build.Tex("questionMark");
		select.empty = Build.Tex("empty");
		select.color = Color.white;
		select.goatSelectNotification = GoatSelectionPrefab();
		select.selectNotification = SelectGoatPrefab();
	}

	/// <summary>
	/// One icon per level, spacing apart along x, with Score, Label, GoldSquirrel and GoldGoat
	/// children; the camera scrolls over them.
	/// </summary>
	static void BuildLevelSelect() {
		LevelSelectController select = new GameObject("LevelSelectController").AddComponent<LevelSelectController>();
		string[] names = LevelUtility.levelNames;
		// The scroll range runs from the first icon at x = 0 to the last at spacing × (n − 1) for
		// n levels, using the controller's own spacing field.
		CameraScrollScript scroll = Build.MainCamera("Main Camera", new Vector3(0, 0, -20)).gameObject.AddComponent<CameraScrollScript>();
		scroll.xMin = 0;
		scroll.xMax = select.spacing * (names.Length - 1);
		select.levels = new GameObject[names.Length];
		for (int l = 0; l < names.Length; l++) {
			Vector3 at = new Vector3(select.spacing * l, 0, 0);
			GameObject level = Build.Shape(names[l], at, new Vector3(5, 5, 0.2f), true);
			// Each child is placed at its world position before being parented, so it keeps that
			// position under the icon.
			Build.Child(level, Build.Mesh("Score", "", at + new Vector3(0, -3.5f, 0)).gameObject);
			// The label is one-based: the icon for index 0 shows "1".
			Build.Child(level, Build.Mesh("Label", (l + 1).ToString(), at + new Vector3(0, 3.5f, 0)).gameObject);
			Build.Child(level, Build.Mesh("GoldSquirrel", "gold squirrel", at + new Vector3(-1.5f, -5, 0)).gameObject);
			Build.Child(level, Build.Mesh("GoldGoat", "gold goat", at + new Vector3(1.5f, -5, 0)).gameObject);
			select.levels[l] = level;
		}
		select.menu = Build.Gui("menu", "Menu/titleScreenUnpressed", 0.08f, 0.92f, 0.12f, 0.1f);
		select.goats = Build.Gui("goats", "Menu/goatSelectUnpressed", 0.92f, 0.92f, 0.12f, 0.1f);
		select.levelTexture = Build.Tex("level");
		select.levelTexturePressed = Build.Tex("levelPressed");
		select.lockTexture = Build.Tex("lock");
		select.color = Color.white;
	}

	static void BuildEndScene() {
		EndController end = new GameObject("EndController").AddComponent<EndController>();
		end.screen = Build.Gui("screen", "Menu/theEnd", 0.5f, 0.55f, 0.8f, 0.7f);
		end.quit = Build.Gui("quit", "Menu/rightButtonUnpressed", 0.92f, 0.08f, 0.1f, 0.1f);
	}

	/// <summary>
	/// All pop-up texts share x = 0.25 and differ only in height.
	/// </summary>
	static GUIText NoteText(GameObject root, string name, string words, float y) {
		return Build.Child(root, Build.Text(name, words, 0.25f, y));
	}

	/// <summary>
	/// The pop-ups' ok sits below the tiles of goatSelect, so a tap on it hits no tile.
	/// </summary>
	static GUITexture NoteOk(GameObject root) {
		return Build.Child(root, Build.Gui("okButton", "Menu/okUnpressed", 0.5f, 0.1f, 0.12f, 0.1f));
	}

	/// <summary>
	/// The loading pop-up has only its background and text, and no ok button.
	/// </summary>
	static GameObject LoadingPrefab() {
		GUITexture background;
		GameObject root = Build.Note("loadingNotification", out background);
		LoadingNotification note = root.AddComponent<LoadingNotification>();
		note.background = background;
		note.text = NoteText(root, "text", "Loading...", 0.5f);
		note.color = Color.white;
		return Engine.MakePrefab(root);
	}

	static GameObject GoatSelectionPrefab() {
		GUITexture background;
		GameObject root = Build.Note("goatSelectNotification", out background);
		GoatSelectionNotification note = root.AddComponent<GoatSelectionNotification>();
		note.background = background;
		note.label = NoteText(root, "label", "Choose your goats", 0.7f);
		note.text = NoteText(root, "text", "Tap up to four goats to take into the levels, then ok.", 0.6f);
		note.okButton = NoteOk(root);
		note.color = Color.white;
		return Engine.MakePrefab(root);
	}

	static GameObject SelectGoatPrefab() {
		GUITexture background;
		GameObject root = Build.Note("selectNotification", out background);
		SelectGoatNotification note = root.AddComponent<SelectGoatNotification>();
		note.background = background;
		note.label = NoteText(root, "label", "No goat chosen", 0.7f);
		note.text = NoteText(root, "text", "Select at least one goat.", 0.6f);
		note.okButton = NoteOk(root);
		note.color = Color.white;
		return Engine.MakePrefab(root);
	}
}
