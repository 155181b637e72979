/*
 * Registers one scene builder for the tutorial and one for each entry of LevelUtility.levelNames,
 * and each builder fills its scene in code. Both builders first call MakePrefabs, which fills the
 * static prefab fields once and registers twenty-one goat prefabs by name, so later builds reuse
 * the same prefabs. Stage then lays out what every scene shares. BuildLevel picks one of four
 * machine layouts by index modulo 4, raises the first squirrel's points so the level adds up to
 * its maximum score, and wires the LevelController to the notification prefabs. BuildTutorial adds
 * a fixed tower, one tutorial goat and seven notices.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builders for the tutorial and the level scenes, and the goat prefabs that GoatManager loads by
/// name. The level layouts come in a few variants picked by level index.
/// </summary>
public static class LevelScenes {

	/// <summary>
	/// Where a goat lands from the tree: left of x = -30, where the run rule starts to count.
	/// </summary>
	static readonly Vector3 readyPosition = new Vector3(-38, 1, 0);
	/// <summary>
	/// The tree object and the main camera share this x and y; the camera is placed 12 units toward
	/// the viewer, at z = -12.
	/// </summary>
	static readonly Vector3 treePosition = new Vector3(-45, 6, 0);
	/// <summary>
	/// Four spots near the tree. BuildLevel gives each LevelController a clone of this array, so a
	/// controller that changes its copy leaves this shared static as it was.
	/// </summary>
	static readonly Vector3[] startingPositions = {
		new Vector3(-50, 4, 0), new Vector3(-46, 8, 0), new Vector3(-42, 4, 0), new Vector3(-48, 10, 0)
	};

	/// <summary>
	/// The goat freed from the cage of a level, by level index.
	/// </summary>
	static readonly Dictionary<int, string> caged = new Dictionary<int, string> {
		{1, "Pepper"}, {3, "Renzo"}, {5, "Nina"}, {7, "Striker"}, {9, "Gunther"}, {11, "Coach David"}
	};

	/// <summary>
	/// These statics are filled by MakePrefabs and read by BuildLevel and BuildTutorial; once set,
	/// they keep their values from one scene build to the next.
	/// </summary>
	static GameObject pointIndicator, debris, targetEffect, fire;
	static GameObject levelEnd, point, levelUp, goatUnlocked, explanation;
	static GameObject[] tutorialNotes;

	/// <summary>
	/// Only pointIndicator is cleared. The other prefab fields keep their old objects until the
	/// next MakePrefabs overwrites them.
	/// </summary>
	public static void Register() {
		// Prefabs are made inside the first builder, where Awake waits for the build to end.
		pointIndicator = null;
		Engine.RegisterScene("Tutorial", BuildTutorial);
		for (int i = 0; i < LevelUtility.levelNames.Length; i++) {
			// Each lambda captures its own copy of the index, so every registered builder builds
			// its own level and not the last value of i.
			int index = i;
			Engine.RegisterScene(LevelUtility.levelNames[i], () => BuildLevel(index));
		}
	}

	/// <summary>
	/// pointIndicator doubles as the "already made" flag: it is assigned first, so any later call
	/// returns at once. The effects and projectiles are made before the goats because the goats and
	/// parts reference them.
	/// </summary>
	static void MakePrefabs() {
		if (pointIndicator != null) {
			return;
		}
		pointIndicator = new GameObject("PointIndicator");
		pointIndicator.AddComponent<Renderer>();
		pointIndicator.AddComponent<TextMesh>();
		PointIndicator indicator = pointIndicator.AddComponent<PointIndicator>();
		indicator.fontColor = new Color(1, 0.9f, 0.2f);
		indicator.outlineColor = new Color(0, 0, 0);
		// The root's own label is the outline; the child "Text" is drawn over it.
		GameObject text = Build.Child(pointIndicator, new GameObject("Text"));
		text.AddComponent<Renderer>();
		text.AddComponent<TextMesh>();
		text.AddComponent<ObjectLabel>();
		Engine.MakePrefab(pointIndicator);

		// Debris fires as a one-shot burst, and the autodestruct that Particles sets then removes
		// the object once those particles are gone.
		debris = Particles("Debris");
		debris.particleEmitter.oneShot = true;
		Engine.MakePrefab(debris);
		targetEffect = Particles("TargetEffect");
		targetEffect.AddComponent<TargetEffect>();
		Engine.MakePrefab(targetEffect);
		fire = Particles("Fire");
		fire.AddComponent<Fire>();
		Engine.MakePrefab(fire);

		GameObject bullet = Projectile("Bullet");
		bullet.AddComponent<Bullet>().clips = new AudioClip[] {Build.Clip("bulletHit")};
		Engine.MakePrefab(bullet);
		GameObject fireball = Projectile("Fireball");
		Fireball f = fireball.AddComponent<Fireball>();
		f.clips = new AudioClip[] {Build.Clip("fireballHit")};
		// The smoke trail prefab is made inline and is held only by the fireball's field, not by a
		// static.
		f.smokeTrail = Engine.MakePrefab(Particles("SmokeTrail"));
		Engine.MakePrefab(fireball);
		GameObject bolt = new GameObject("LightningBolt");
		bolt.AddComponent<ParticleEmitter>();
		bolt.AddComponent<LightningBolt>().zigs = 20;
		Engine.MakePrefab(bolt);

		Texture ammo = Resources.Load("Menu/ammo") as Texture;
		// names and types are parallel arrays: types[i] is the kind of goat names[i] is, e.g.
		// index 3 "Renzo" is a Shooter and index 6 "Nina" a Firestarter. Changing one array
		// without the other gives a goat the wrong script.
		string[] names = {"Jeff", "Pepper", "Gunther", "Renzo", "Coach David", "Striker", "Nina"};
		GoatType[] types = {GoatType.Standard, GoatType.Standard, GoatType.Standard, GoatType.Shooter,
			GoatType.Standard, GoatType.Lightning, GoatType.Firestarter};
		for (int i = 0; i < names.Length; i++) {
			// Three levels per goat gives 7 × 3 = 21 prefabs, each registered under its name
			// followed by the digit, such as "Pepper2" or "Coach David3".
			for (int level = 1; level <= 3; level++) {
				GameObject go = Body(names[i] + level, Vector3.zero, new Vector3(2, 2, 2), "Goat", true);
				go.renderer.material.SetTexture("_MainTex", Build.Tex(names[i] + level));
				go.AddComponent<FrameController>();
				Goat goat;
				if (types[i] == GoatType.Standard) {
					JumpGoat jumper = go.AddComponent<JumpGoat>();
					// Jump force rises by 5 per level: 20, 25 and 30.
					jumper.JumpForce = 15 + 5 * level;
					goat = jumper;
				} else if (types[i] == GoatType.Lightning) {
					LightningGoat striker = go.AddComponent<LightningGoat>();
					striker.lightningEffect = bolt;
					// Lightning shots equal the level: 1, 2 or 3.
					striker.numberOfShots = level;
					striker.boltTexture = ammo;
					goat = striker;
				} else {
					Build.Child(go, new GameObject("GunOffset"));
					ShootingGoat shooter = go.AddComponent<ShootingGoat>();
					shooter.projectile = types[i] == GoatType.Shooter ? bullet : fireball;
					shooter.numberOfShots = 2 + level;
					shooter.projectileTexture = ammo;
					goat = shooter;
				}
				// goatName is the bare name without the level digit, so the three prefabs of one
				// goat share it.
				goat.goatName = names[i];
				goat.readyPosition = readyPosition;
				ClickedEffect clicked = go.AddComponent<ClickedEffect>();
				clicked.Effect = targetEffect;
				// A single effect origin at the goat's own centre (zero offset).
				clicked.EffectOrigins.Add(Vector3.zero);
				Engine.MakePrefab(go);
				Engine.RegisterResource(names[i] + level, go);
			}
		}
		// The notification prefabs come last. tutorialNotes holds seven entries that BuildTutorial
		// reads by index.
		levelEnd = LevelEndPrefab();
		point = PointPrefab();
		levelUp = LevelUpPrefab();
		goatUnlocked = GoatUnlockedPrefab();
		explanation = ExplanationPrefab();
		tutorialNotes = TutorialNotes();
	}

	/// <summary>
	/// A particle effect that removes itself once its particles are gone (after emit is turned off).
	/// </summary>
	static GameObject Particles(string name) {
		GameObject go = new GameObject(name);
		go.AddComponent<ParticleEmitter>();
		go.AddComponent<ParticleAnimator>().autodestruct = true;
		return go;
	}

	/// <summary>
	/// Projectiles are moving bodies tagged "Projectile", with a 0.5 edge against a goat's 2.
	/// </summary>
	static GameObject Projectile(string name) {
		return Body(name, Vector3.zero, new Vector3(0.5f, 0.5f, 0.5f), "Projectile", true);
	}

	/// <summary>
	/// A drawn box with a collider, and a rigidbody when it moves.
	/// </summary>
	static GameObject Body(string name, Vector3 position, Vector3 scale, string tag, bool moving) {
		// Shape is called with solid true, so every body gets a collider and a renderer. Only
		// moving bodies also get a Rigidbody; ground, walls and barriers stay fixed.
		GameObject go = Build.Shape(name, position, scale, true);
		go.tag = tag;
		if (moving) {
			go.AddComponent<Rigidbody>();
		}
		return go;
	}

	/// <summary>
	/// The common case: a 2 × 2 × 2 part tagged "MachinePart".
	/// </summary>
	static T Part<T>(string name, float x, float y, float hitPoints, float points) where T : MachinePart {
		return Part<T>(name, x, y, new Vector3(2, 2, 2), "MachinePart", hitPoints, points);
	}

	/// <summary>
	/// Every part gets a Rigidbody, throws debris when destroyed, and shows damage with the point
	/// indicator prefab. It therefore needs MakePrefabs to have run first, or debris and
	/// pointIndicator would still be null.
	/// </summary>
	static T Part<T>(string name, float x, float y, Vector3 scale, string tag, float hitPoints, float points) where T : MachinePart {
		GameObject go = Body(name, new Vector3(x, y, 0), scale, tag, true);
		go.AddComponent<DestroyedEffect>().Effect = debris;
		T part = go.AddComponent<T>();
		part.HitPoints = hitPoints;
		part.PointAward = points;
		part.damageIndicator = pointIndicator;
		return part;
	}

	/// <summary>
	/// Squirrels have 3 hit points and 50 points, and are tagged "Squirrel". idleClips is set to an
	/// empty array rather than left null.
	/// </summary>
	static Squirrel MakeSquirrel(string name, float x, float y) {
		Squirrel squirrel = Part<Squirrel>(name, x, y, new Vector3(2, 2, 2), "Squirrel", 3, 50);
		squirrel.idleClips = new AudioClip[0];
		return squirrel;
	}

	/// <summary>
	/// What both kinds of scene share: tree, machine, bounds, ground and a wall on the right.
	/// </summary>
	static void Stage() {
		Build.Object("GoatTree", treePosition, Vector3.one);
		Machine machine = Build.Object("Machine", new Vector3(10, 0, 0), Vector3.one).AddComponent<Machine>();
		machine.offsetX = 0;
		machine.offsetY = 0;
		machine.width = 20;
		machine.height = 12;
		// A Rect of (-60, -4, 110, 40) spans x from -60 to 50 and y from -4 to 36. That covers the
		// tree at -45 and the right-hand wall at 34.
		Build.Object("LevelAttributes", Vector3.zero, Vector3.one).AddComponent<LevelAttributes>().Bounds = new Rect(-60, -4, 110, 40);
		// The ground's centre is at -1 with height 2, so its top is at y = 0. A 2-high part
		// centred at y = 1 rests on it, and one centred at 3.05 sits on top with a 0.05 gap.
		Body("Ground", new Vector3(0, -1, 0), new Vector3(300, 2, 20), "Ground", false);
		// Stops what is pushed right of the machine, so that goats and parts come to rest.
		Body("Boundary", new Vector3(34, 10, 0), new Vector3(2, 20, 20), "boundary", false);
	}

	static GameObject MainCamera() {
		// The camera starts framing the tree and is returned as a GameObject so that callers can
		// add their own controller scripts.
		return Build.MainCamera("Main Camera", new Vector3(treePosition.x, treePosition.y, -12)).gameObject;
	}

	/// <summary>
	/// The order matters: the parts must all exist before the points are summed, and the cage is
	/// added only after that sum.
	/// </summary>
	static void BuildLevel(int index) {
		MakePrefabs();
		GameObject camera = MainCamera();
		camera.AddComponent<CameraController>();
		camera.AddComponent<Screenshot>();
		Stage();
		// The variants cycle every four levels: indices 0, 4, 8 get blocks, 1, 5, 9 wood, 2, 6, 10
		// the force field, and 3, 7, 11 the motor.
		LevelParts(index % 4);
		// The level's points add up to its LevelUtility.levelScoresMax entry, as the header and the
		// level list expect; the first squirrel carries what the parts leave.
		float points = 0;
		// Every scene object with a MachinePart-derived component counts, squirrels included. For
		// example, variant 0 has three blocks at 10 points and two squirrels at 50, which totals
		// 130; a level maximum of 500 would give Squirrel1 50 + 370 = 420 points.
		foreach (GameObject go in Engine.SceneObjects) {
			MachinePart part = go.GetComponent<MachinePart>();
			points += part != null ? part.PointAward : 0;
		}
		// Every variant in LevelParts names its first squirrel "Squirrel1". Find returns null for
		// a missing name, so a layout without one would make this line throw.
		GameObject.Find("Squirrel1").GetComponent<Squirrel>().PointAward += LevelUtility.levelScoresMax[index] - points;

		LevelController level = Build.Object("Level", Vector3.zero, Vector3.one).AddComponent<LevelController>();
		// The clone keeps the controller's copy separate from the shared static array.
		level.startingPositions = (Vector3[])startingPositions.Clone();
		level.levelEndNotification = levelEnd;
		level.pointNotification = point;
		level.levelUpNotification = levelUp;
		level.goatUnlockedNotification = goatUnlocked;
		level.levelExplanationNotification = explanation;
		string goat;
		// Only the indices in caged get a cage: the odd levels 1 to 11. The cage stands at x = 26
		// with 3 hit points and 0 points, so it leaves the total computed above unchanged.
		if (caged.TryGetValue(index, out goat)) {
			level.goatToUnlock = true;
			level.goatToUnlockName = goat;
			LockedGoat cage = Part<LockedGoat>("Caged" + goat, 26, 1, new Vector3(2, 2, 2), "CagedGoat", 3, 0);
			cage.idleClips = new AudioClip[0];
			// The lock is placed 1.1 in front of the cage at the same x and y, and parented to the
			// cage so that it follows it.
			GameObject lockBlock = Build.Child(cage.gameObject, Build.Object("Lock", new Vector3(26, 1, -1.1f), Vector3.one));
			lockBlock.AddComponent<Renderer>();
			lockBlock.AddComponent<FrameController>();
			lockBlock.AddComponent<LockBlock>();
		}
		LabelObject();
	}

	/// <summary>
	/// The machine of a level: 0 blocks, 1 wood and a boulder, 2 a key block and a force field, 3 a
	/// motor holding a platform. Every variant keeps a squirrel to beat.
	/// </summary>
	static void LevelParts(int variant) {
		if (variant == 0) {
			// Block2 at 3.05 stacks on Block1, and Squirrel2 sits on Block3 at the same height.
			Part<MachinePart>("Block1", 12, 1, 6, 10);
			Part<MachinePart>("Block2", 12, 3.05f, 6, 10);
			MakeSquirrel("Squirrel1", 16, 1);
			Part<MachinePart>("Block3", 20, 1, 6, 10);
			MakeSquirrel("Squirrel2", 20, 3.05f);
		} else if (variant == 1) {
			// A row of touching wood: a hit shoves it along in one piece, so fire can spread.
			for (int i = 0; i < 3; i++) {
				// The three pieces sit at x = 12, 14 and 16 and are each 2 wide, so their edges
				// meet. Each has 25 hit points and is given the fire prefab.
				Part<WoodenPart>("Wood" + (i + 1), 12 + 2 * i, 1, 25, 10).fireEffect = fire;
			}
			MakeSquirrel("Squirrel1", 20, 1);
			// The boulder has 1 hit point, no points and its own tag, and stands past the squirrel
			// at x = 23.
			Part<IndestructableMovingPart>("Boulder", 23, 1, new Vector3(2, 2, 2), "IndestructableMoving", 1, 0);
		} else if (variant == 2) {
			KeyBlock key = Part<KeyBlock>("KeyBlock", 12, 1, 4, 20);
			key.gameObject.AddComponent<FrameController>();
			// The wall is fixed (it has no Rigidbody) and spans y from 0 to 8 at x = 16. Its
			// emitter sits just above, at 8.5, and the key block reaches the field through
			// forceFields.
			GameObject wall = Body("ForceFieldWall", new Vector3(16, 4, 0), new Vector3(1, 8, 2), "Barrier", false);
			GameObject emitter = Build.Object("ForceFieldEmitter", new Vector3(16, 8.5f, 0), Vector3.one);
			emitter.AddComponent<DestroyedEffect>().Effect = debris;
			ForceField field = Build.Object("ForceField", new Vector3(16, 4, 0), Vector3.one).AddComponent<ForceField>();
			field.parts = new GameObject[] {wall};
			field.emitters = new GameObject[] {emitter};
			field.powerdownSound = Build.Clip("forceFieldPowerdown");
			field.destroySound = Build.Clip("forceFieldDestroy");
			key.forceFields = new GameObject[] {field.gameObject};
			MakeSquirrel("Squirrel1", 19, 1);
		} else {
			// A goat's or a shot's hit (an impulse of about 15) breaks the hinge, not the platform;
			// the riders press about 1.
			GameObject platform = Part<MobilePlatform>("Platform", 19, 6, new Vector3(6, 1, 2), "MachinePart", 40, 10).gameObject;
			platform.rigidbody.useGravity = false;
			platform.AddComponent<HingeJoint>().breakForce = 5;
			// The connector runs from y = 1 to 6 at x = 15. It has a renderer but no collider, so
			// it is only drawn.
			GameObject connector = Build.Object("Connector", new Vector3(15, 3.5f, 0), new Vector3(0.5f, 5, 0.5f));
			connector.AddComponent<Renderer>();
			Motor motor = Part<Motor>("Motor", 12, 1, 4, 20);
			motor.movingPlatforms = new GameObject[] {platform};
			motor.connectors = new GameObject[] {connector};
			MakeSquirrel("Squirrel1", 19, 7.55f);
		}
	}

	/// <summary>
	/// The level's header and pause menu.
	/// </summary>
	static void LabelObject() {
		// The header texts sit in one row at viewport y = 0.98; back and reset are centred inside
		// the 0.4 × 0.4 options background.
		LevelLabel label = Build.Object("LevelLabel", Vector3.zero, Vector3.one).AddComponent<LevelLabel>();
		label.options = Build.Gui("options", "Menu/optionsUnpressed", 0.95f, 0.93f, 0.07f, 0.09f);
		label.optionsBackground = Build.Gui("optionsBackground", "Menu/notificationBackground", 0.5f, 0.5f, 0.4f, 0.4f);
		label.back = Build.Gui("back", "Menu/backUnpressed", 0.42f, 0.5f, 0.1f, 0.12f);
		label.reset = Build.Gui("reset", "Menu/retryUnpressed", 0.58f, 0.5f, 0.1f, 0.12f);
		label.levelLabel = Build.Text("levelLabel", "", 0.02f, 0.98f);
		label.highScoreLabel = Build.Text("highScoreLabel", "High score", 0.3f, 0.98f);
		label.highScore = Build.Text("highScore", "", 0.42f, 0.98f);
		label.scoreLabel = Build.Text("scoreLabel", "Score", 0.6f, 0.98f);
		label.score = Build.Text("score", "", 0.68f, 0.98f);
		label.color = Color.white;
	}

	/// <summary>
	/// A notification's root (with the AudioSource the base class uses), its background and text.
	/// </summary>
	static GameObject Note(string name, out GUITexture background, out GUIText text, string words) {
		// The text starts at (0.25, 0.68); callers that need it elsewhere move it afterwards.
		GameObject root = Build.Note(name, out background);
		text = Build.Child(root, Build.Text("text", words, 0.25f, 0.68f));
		return root;
	}

	static GUITexture Ok(GameObject root) {
		return Build.Child(root, Build.Gui("ok", "Menu/okUnpressed", 0.5f, 0.32f, 0.12f, 0.1f));
	}

	/// <summary>
	/// The label sits at y = 0.72, just above the note text at 0.68.
	/// </summary>
	static GUIText Label(GameObject root, string words) {
		return Build.Child(root, Build.Text("label", words, 0.25f, 0.72f));
	}

	static GameObject LevelEndPrefab() {
		GUITexture background;
		GUIText text;
		// The text is created empty, then filled and moved down to (0.3, 0.4) below the scores.
		// The three result textures are loaded separately, and resultTexture starts on the awesome
		// image.
		GameObject root = Note("LevelEndNotification", out background, out text, "");
		LevelEndNotification note = root.AddComponent<LevelEndNotification>();
		note.notificationBackground = background;
		note.extraLabel = text;
		text.text = "A goat was left: gold goat!";
		text.transform.position = new Vector3(0.3f, 0.4f, 0);
		note.resultTexture = Build.Child(root, Build.Gui("result", "Menu/awesome", 0.5f, 0.68f, 0.4f, 0.15f));
		note.highScoreLabel = Build.Child(root, Build.Text("endHighScoreLabel", "High score", 0.3f, 0.55f));
		note.highScore = Build.Child(root, Build.Text("endHighScore", "", 0.6f, 0.55f));
		note.scoreLabel = Build.Child(root, Build.Text("endScoreLabel", "Score", 0.3f, 0.48f));
		note.score = Build.Child(root, Build.Text("endScore", "", 0.6f, 0.48f));
		note.back = Build.Child(root, Build.Gui("back", "Menu/backUnpressed", 0.35f, 0.3f, 0.1f, 0.12f));
		note.reset = Build.Child(root, Build.Gui("reset", "Menu/retryUnpressed", 0.5f, 0.3f, 0.1f, 0.12f));
		note.next = Build.Child(root, Build.Gui("next", "Menu/nextUnpressed", 0.65f, 0.3f, 0.1f, 0.12f));
		note.awesome = Resources.Load("Menu/awesome") as Texture;
		note.niceTry = Resources.Load("Menu/niceTry") as Texture;
		note.perfect = Resources.Load("Menu/perfect") as Texture;
		note.color = Color.white;
		note.clip = Build.Clip("levelWon");
		note.loseClip = Build.Clip("levelLost");
		note.perfectClip = Build.Clip("levelPerfect");
		return Engine.MakePrefab(root);
	}

	static GameObject PointPrefab() {
		GUITexture background;
		GUIText text;
		GameObject root = Note("PointNotification", out background, out text, "");
		// The point note moves its background up to y = 0.82 and shrinks it to 0.3 × 0.15, making
		// a banner near the top rather than a centred pop-up.
		background.transform.position = new Vector3(0.5f, 0.82f, 0);
		background.transform.localScale = new Vector3(0.3f, 0.15f, 1);
		text.transform.position = new Vector3(0.4f, 0.85f, 0);
		PointNotification note = root.AddComponent<PointNotification>();
		note.background = background;
		note.text = text;
		note.color = Color.white;
		note.clip = Build.Clip("points");
		return Engine.MakePrefab(root);
	}

	static GameObject LevelUpPrefab() {
		GUITexture background;
		GUIText text;
		GameObject root = Note("LevelUpNotification", out background, out text, "");
		LevelUpNotification note = root.AddComponent<LevelUpNotification>();
		note.background = background;
		note.text = text;
		note.label = Label(root, "Level up!");
		note.picture = Build.Child(root, Build.Gui("picture", "Menu/goatPicture", 0.7f, 0.55f, 0.12f, 0.16f));
		note.okButton = Ok(root);
		note.color = Color.white;
		note.clip = Build.Clip("levelUp");
		return Engine.MakePrefab(root);
	}

	static GameObject GoatUnlockedPrefab() {
		GUITexture background;
		GUIText text;
		GameObject root = Note("GoatUnlockedNotification", out background, out text, "");
		GoatUnlockedNotification note = root.AddComponent<GoatUnlockedNotification>();
		note.background = background;
		note.text = text;
		note.label = Label(root, "New goat!");
		note.picture = Build.Child(root, Build.Gui("picture", "Menu/goatPicture", 0.7f, 0.55f, 0.12f, 0.16f));
		note.okButton = Ok(root);
		note.color = Color.white;
		note.clip = Build.Clip("goatUnlocked");
		return Engine.MakePrefab(root);
	}

	static GameObject ExplanationPrefab() {
		GUITexture background;
		GUIText text;
		GameObject root = Note("LevelExplanationNotification", out background, out text,
			"All squirrels are down!\nBreak the rest of the machine\nwith the goats you have left.");
		LevelExplanationNotification note = root.AddComponent<LevelExplanationNotification>();
		note.background = background;
		note.text = text;
		note.label = Label(root, "Keep going");
		note.okButton = Ok(root);
		note.color = Color.white;
		return Engine.MakePrefab(root);
	}

	/// <summary>
	/// Unlike BuildLevel, this adds no CameraController or Screenshot and does no point top-up. It
	/// also uses no registered goat prefab; the goat is built directly at (-45, 7).
	/// </summary>
	static void BuildTutorial() {
		MakePrefabs();
		MainCamera().AddComponent<TutorialCameraController>();
		Stage();
		for (int i = 0; i < 5; i++) {
			// Five blocks stacked at x = 14, centred at y = 1, 3.05, 5.1, 7.15 and 9.2, with a
			// 0.05 gap between each.
			Part<MachinePart>("Block" + (i + 1), 14, 1 + 2.05f * i, 6, 10);
		}
		MakeSquirrel("Squirrel1", 18, 1);

		GameObject goat = Body("TutorialGoat", new Vector3(-45, 7, 0), new Vector3(2, 2, 2), "Goat", true);
		goat.AddComponent<FrameController>();
		TutorialJumpGoat jumper = goat.AddComponent<TutorialJumpGoat>();
		jumper.goatName = "Jeff";
		jumper.readyPosition = readyPosition;
		ClickedEffect clicked = goat.AddComponent<ClickedEffect>();
		clicked.Effect = targetEffect;
		clicked.EffectOrigins.Add(Vector3.zero);

		TutorialLevelController level = Build.Object("Level", Vector3.zero, Vector3.one).AddComponent<TutorialLevelController>();
		level.AtMachineNotification = tutorialNotes[0];
		level.AtTreeNotification = tutorialNotes[1];
		level.AtSelectedNotification = tutorialNotes[2];
		level.AtJumpNotification = tutorialNotes[3];
		level.AtEndNotification = tutorialNotes[4];
		level.AtUnlockedNotification = tutorialNotes[5];
		level.AtOptionsNotification = tutorialNotes[6];
	}

	/// <summary>
	/// The tutorial's seven notices, in the order of TutorialLevelController's fields.
	/// </summary>
	static GameObject[] TutorialNotes() {
		// Index i matches the assignments in BuildTutorial, from 0 (machine) to 6 (options). The
		// tree and jump notices get no ok button; the jump notice shows a target image instead.
		GameObject[] notes = new GameObject[7];
		GUITexture background;
		GUIText text;
		Color white = Color.white;

		GameObject root = Note("MachineNotification", out background, out text,
			"Squirrels built this machine.\nKnock it down!");
		MachineNotification machine = root.AddComponent<MachineNotification>();
		machine.background = background;
		machine.text = text;
		machine.okButton = Ok(root);
		machine.color = white;
		notes[0] = Engine.MakePrefab(root);

		root = Note("TreeNotification", out background, out text, "Your goats wait in the tree.\nTap the goat.");
		TreeNotification tree = root.AddComponent<TreeNotification>();
		tree.background = background;
		tree.text = text;
		tree.color = white;
		notes[1] = Engine.MakePrefab(root);

		root = Note("SelectedNotification", out background, out text, "The goat runs to the machine.");
		SelectedNotification selected = root.AddComponent<SelectedNotification>();
		selected.background = background;
		selected.text = text;
		selected.okButton = Ok(root);
		selected.color = white;
		notes[2] = Engine.MakePrefab(root);

		root = Note("JumpNotification", out background, out text, "Tap the target to jump.");
		JumpNotification jump = root.AddComponent<JumpNotification>();
		jump.background = background;
		jump.text = text;
		jump.target = Build.Child(root, Build.Gui("target", "Menu/target", 0.53f, 0.39f, 0.08f, 0.1f));
		jump.color = white;
		jump.targetColor = new Color(1, 0.3f, 0.3f);
		notes[3] = Engine.MakePrefab(root);

		root = Note("EndNotification", out background, out text, "Well done! Each goat gets one turn.");
		EndNotification end = root.AddComponent<EndNotification>();
		end.background = background;
		end.text = text;
		end.okButton = Ok(root);
		end.color = white;
		notes[4] = Engine.MakePrefab(root);

		root = Note("UnlockedNotification", out background, out text, "Free caged goats to add them\nto your party.");
		UnlockedNotification unlocked = root.AddComponent<UnlockedNotification>();
		unlocked.background = background;
		unlocked.text = text;
		unlocked.okButton = Ok(root);
		unlocked.color = white;
		notes[5] = Engine.MakePrefab(root);

		root = Note("OptionsNotification", out background, out text, "Options pauses the game.");
		OptionsNotification options = root.AddComponent<OptionsNotification>();
		options.background = background;
		options.text = text;
		options.okButton = Ok(root);
		options.color = white;
		notes[6] = Engine.MakePrefab(root);
		return notes;
	}
}
