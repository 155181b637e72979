using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts a scene as the host does (host/Program.Main) and drives it with the host's kinds of
/// input: clicks, drags, taps and waits in frames of 1/60 s.
/// </summary>
static class Game {
	const float Step = 1f / 60;
	static string root;

	/// <summary>
	/// A fresh engine with every scene registered, prefs set from key, value pairs (int, float or
	/// string), then scene loaded and one frame run.
	/// </summary>
	public static void Start(string scene, params object[] prefs) {
		Engine.Reset();
		Engine.ResourcesFolder = Path.Combine(Root(), "Resources");
		MenuScenes.Register();
		LevelScenes.Register();
		for (int i = 0; i + 1 < prefs.Length; i += 2) {
			Set((string)prefs[i], prefs[i + 1]);
		}
		Engine.LoadScene(scene);
		Engine.Frame(Step);
	}

	/// <summary>
	/// The level at index with the party named (comma-separated, in slot order) and more prefs.
	/// </summary>
	public static void Level(int index, string party, params object[] prefs) {
		List<object> all = new List<object>(prefs) {PlayerPrefKeys.loadLevelKey, index};
		string[] goats = party.Split(',', StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < goats.Length; i++) {
			all.Add(PlayerPrefKeys.selectedGoatIndexs[i]);
			all.Add(goats[i]);
		}
		Start(LevelUtility.levelNames[index], all.ToArray());
	}

	/// <summary>
	/// Loads the first level that holds a T, with the party named; returns that T.
	/// </summary>
	public static T LevelWith<T>(string party) where T : Component {
		for (int i = 0; i < LevelUtility.levelNames.Length; i++) {
			Level(i, party);
			if (All<T>().Length > 0) {
				return All<T>()[0];
			}
		}
		throw new Xunit.Sdk.XunitException("no level holds a " + typeof(T).Name);
	}

	/// <summary>
	/// The four party slots as saved.
	/// </summary>
	public static string[] Party() {
		return PlayerPrefKeys.selectedGoatIndexs.Select(k => PlayerPrefs.GetString(k, "none")).ToArray();
	}

	public static void Set(string key, object value) {
		if (value is int) {
			PlayerPrefs.SetInt(key, (int)value);
		} else if (value is float) {
			PlayerPrefs.SetFloat(key, (float)value);
		} else {
			PlayerPrefs.SetString(key, (string)value);
		}
	}

	/// <summary>
	/// The folder holding Game.slnx, up from the tests' own folder, else up from this file's
	/// folder at build time (for builds with their artifacts elsewhere).
	/// </summary>
	static string Root([CallerFilePath] string source = "") {
		foreach (string start in new[] {AppContext.BaseDirectory, Path.GetDirectoryName(source)}) {
			for (DirectoryInfo dir = new DirectoryInfo(start); root == null && dir != null; dir = dir.Parent) {
				if (File.Exists(Path.Combine(dir.FullName, "Game.slnx"))) {
					root = dir.FullName;
				}
			}
		}
		return root;
	}

	public static void Wait(float seconds) {
		Engine.Run(seconds);
	}

	public static void Frames(int count) {
		for (int i = 0; i < count; i++) {
			Engine.Frame(Step);
		}
	}

	/// <summary>
	/// Runs frames until done holds or seconds have passed; returns whether it held.
	/// </summary>
	public static bool Until(Func<bool> done, float seconds = 30) {
		for (float t = 0; t < seconds; t += Step) {
			if (done()) {
				return true;
			}
			Engine.Frame(Step);
		}
		return done();
	}

	/// <summary>
	/// The host's click at a pixel: the left (or right) button for one frame, then six frames.
	/// </summary>
	public static void Click(float x, float y, int button = 0) {
		Program.Command(FormattableString.Invariant($"{(button == 0 ? "click" : "rclick")} {x} {y}"));
	}

	/// <summary>
	/// The host's click on the centre of name's GUITexture, or of its collider on screen.
	/// </summary>
	public static void Click(string name) {
		Assert.True(Find(name) != null, "nothing named " + name);
		Program.Command("click " + name);
	}

	/// <summary>
	/// Clicks where the world point (x, y, 0) is seen by the main camera.
	/// </summary>
	public static void Aim(float x, float y) {
		Vector3 p = Camera.main.WorldToScreenPoint(new Vector3(x, y, 0));
		Click(p.x, p.y);
	}

	/// <summary>
	/// The goat's turn: a jumper runs past x = -26 and jumps low to the right; a striker aims at a
	/// squirrel; a shooter stops, then lobs its shots at a squirrel until they are spent. Returns
	/// whether an object called seen appeared.
	/// </summary>
	public static bool Attack(string goat, string seen = "") {
		GameObject go = Find(goat + GoatUtility.GetGoatLevel(goat));
		ShootingGoat shooter = go.GetComponent<ShootingGoat>();
		bool found = false;
		if (go.GetComponent<JumpGoat>() != null) {
			Until(() => go.transform.position.x > -26, 5);
			Aim(go.transform.position.x + 10, go.transform.position.y + 2);
			return Find(seen) != null;
		}
		Until(() => {
			Vector3 target = GameObject.FindGameObjectWithTag("Squirrel").transform.position;
			if (shooter == null) {
				Aim(target.x, target.y);
			} else {
				Lob(shooter, target);
			}
			found |= Find(seen) != null;
			return go == null || GameObject.FindGameObjectWithTag("Squirrel") == null;
		}, 20);
		return found;
	}

	/// <summary>
	/// Once the shooter has stopped in front of the tree, fires at the lowest angle whose arc
	/// passes the target's centre.
	/// </summary>
	public static void Lob(ShootingGoat shooter, Vector3 target) {
		Until(() => shooter.transform.position.x > -30 && shooter.rigidbody.velocity.x < 0.1f, 10);
		Vector3 from = shooter.transform.position + new Vector3(1, 1, 0);
		float v = shooter.projectileForce;
		float angle = Enumerable.Range(-30, 110).Select(a => a / 100f).OrderBy(a => {
			float t = (target.x - from.x) / (v * (float)Math.Cos(a));
			return Math.Abs(from.y + v * (float)Math.Sin(a) * t - 4.905f * t * t - target.y);
		}).First();
		Aim(from.x + 10 * (float)Math.Cos(angle), from.y + 10 * (float)Math.Sin(angle));
	}

	/// <summary>
	/// The host's press at one point, moves towards another, release there.
	/// </summary>
	public static void Drag(Vector3 from, Vector3 to) {
		Program.Command(FormattableString.Invariant($"press {from.x} {from.y}"));
		for (int i = 1; i <= 10; i++) {
			Vector3 p = Vector3.Lerp(from, to, i / 10f);
			Program.Command(FormattableString.Invariant($"move {p.x} {p.y}"));
		}
		Program.Command(FormattableString.Invariant($"release {to.x} {to.y}"));
		Frames(5);
	}

	/// <summary>
	/// The host's tap: a touch Began, then Ended, then five frames.
	/// </summary>
	public static void Touch(Vector3 p) {
		Program.Command(FormattableString.Invariant($"touch {p.x} {p.y}"));
	}

	/// <summary>
	/// The first live active object called name or name(Clone), else null.
	/// </summary>
	public static GameObject Find(string name) {
		return Engine.SceneObjects.FirstOrDefault(g => Named(g, name));
	}

	/// <summary>
	/// Where the host clicks for name: the centre of its enabled GUITexture, else of its collider
	/// seen by the main camera.
	/// </summary>
	public static Vector3 Point(string name) {
		GameObject go = Engine.SceneObjects.FirstOrDefault(g => Named(g, name)
			&& g.GetComponent<GUITexture>() != null && g.GetComponent<GUITexture>().enabled) ?? Find(name);
		Assert.True(go != null, "nothing named " + name);
		if (go.GetComponent<GUITexture>() != null) {
			Vector3 p = go.transform.position;
			return new Vector3(p.x * Screen.width, p.y * Screen.height, 0);
		}
		Vector3 s = Camera.main.WorldToScreenPoint(go.transform.position);
		return new Vector3(s.x, s.y, 0);
	}

	/// <summary>
	/// The texts on screen: enabled GUITexts and TextMeshes whose renderer is enabled.
	/// </summary>
	public static List<string> Texts() {
		List<string> texts = new List<string>();
		foreach (GameObject go in Engine.SceneObjects.Where(Active)) {
			GUIText text = go.GetComponent<GUIText>();
			if (text != null && text.enabled) {
				texts.Add(text.text);
			}
			TextMesh mesh = go.GetComponent<TextMesh>();
			if (mesh != null && go.renderer != null && go.renderer.enabled) {
				texts.Add(mesh.text);
			}
		}
		return texts;
	}

	/// <summary>
	/// Whether a text on screen contains part.
	/// </summary>
	public static bool Shown(string part) {
		return Texts().Any(t => t != null && t.Contains(part));
	}

	/// <summary>
	/// Whether an enabled GUITexture called name is on screen.
	/// </summary>
	public static bool Gui(string name) {
		return Engine.SceneObjects.Any(g => Named(g, name)
			&& g.GetComponent<GUITexture>() != null && g.GetComponent<GUITexture>().enabled);
	}

	/// <summary>
	/// The texture drawn on a world object (tiles, level icons).
	/// </summary>
	public static string Drawn(string name) {
		Texture t = Find(name).renderer.material.GetTexture("_MainTex");
		return t == null ? null : t.name;
	}

	/// <summary>
	/// Clicks the goat of that name in the tree, then waits until it has dropped to the ground.
	/// </summary>
	public static void Select(string goat) {
		GameObject go = Find(goat + GoatUtility.GetGoatLevel(goat));
		Vector3 p = Point(go.name.Replace("(Clone)", ""));
		Click(p.x, p.y);
		Assert.True(Until(() => !go.rigidbody.isKinematic, 5), goat + " did not leave the tree");
	}

	public static T[] All<T>() where T : Component {
		return Engine.SceneObjects.Where(Active).Select(g => g.GetComponent<T>()).Where(c => c != null).ToArray();
	}

	/// <summary>
	/// Active and called name or name(Clone).
	/// </summary>
	static bool Named(GameObject go, string name) {
		return Active(go) && (go.name == name || go.name == name + "(Clone)");
	}

	static bool Active(GameObject go) {
		for (Transform t = go.transform; t != null; t = t.parent) {
			if (!t.gameObject.active) {
				return false;
			}
		}
		return true;
	}
}
