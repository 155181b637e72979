/*
 * Drives the game scripts without a window by turning typed lines into input and frames. It parses
 * the options, points the engine at the Resources folder, loads saved prefs, registers the scenes,
 * loads mainMenu and runs one frame. Each later line either sets mouse, button or touch state on
 * Engine and then advances fixed 1/60 s frames, or prints what would be on screen. Button and
 * touch state only reach the scripts in the next Engine.Frame, so every input command runs at
 * least one frame. Show empties the engine's record lists, so each show reports only what happened
 * since the one before.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: registers every scene, loads mainMenu, then reads typed commands from standard
/// input, one a line, and runs frames of 1/60 s for them.
/// </summary>
public static class Program {

	/// <summary>
	/// Every frame the host runs has this length, so "wait 1" runs 60 frames.
	/// </summary>
	const float Step = 1f / 60;
	/// <summary>
	/// Frames run after a click or a touch so that what it caused (a scene load, a pop-up) shows.
	/// </summary>
	const int Settle = 5;

	const string Usage = @"usage: host [--prefs FILE] [--platform NAME], then commands, one a line (blank lines and
lines starting with # are skipped; mainMenu has run one frame before the first):
  show              the scene, GUI textures, texts, objects (with colliders or frames), effects, and
                    what happened since
  click X Y         press the left button at pixel X Y (origin bottom-left) for one frame, release it
                    the next, then run 5 more frames
  click NAME        click the centre of NAME's GUITexture, or its collider's centre seen by the camera
  press X Y         move there and hold the left button (one frame)
  move X Y          move there (one frame, button as it is)
  release X Y       move there and release the left button (one frame)
  rclick X Y        like click, with the right button
  touch X Y         one frame with a touch Began there, one with it Ended, then 5 more frames
  wait SECONDS      run frames for that long
  prefs             print every PlayerPrefs entry
  quit              end (prefs are saved to FILE, also at the end of input)";

	public static int Main(string[] args) {
		string prefsFile = null;
		RuntimePlatform platform;
		// Options are read in pairs, and any unknown, incomplete or unparsable option prints the
		// usage and exits with 2 before anything is loaded.
		for (int i = 0; i < args.Length; i++) {
			if (args[i] == "--prefs" && i + 1 < args.Length) {
				prefsFile = args[++i];
			} else if (args[i] == "--platform" && i + 1 < args.Length && Enum.TryParse(args[i + 1], true, out platform)) {
				Engine.Platform = platform;
				i++;
			} else {
				Console.WriteLine(Usage);
				Console.WriteLine("platforms: " + string.Join(", ", Enum.GetNames(typeof(RuntimePlatform))));
				return 2;
			}
		}
		// The root is searched for so that the host also works when started from its build folder.
		Engine.ResourcesFolder = Path.Combine(FindRoot(), "Resources");
		if (prefsFile != null) {
			Engine.LoadPrefs(prefsFile);
		}
		MenuScenes.Register();
		LevelScenes.Register();
		Engine.LoadScene("mainMenu");
		// LoadScene only runs Awake, and Start comes with Frame, so this frame lets mainMenu's
		// scripts start before the first command.
		Engine.Frame(Step);

		// With piped input, each command is echoed so the transcript shows which output belongs to
		// which line.
		bool echo = Console.IsInputRedirected;
		string line;
		while ((line = Console.ReadLine()) != null) {
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) {
				continue;
			}
			if (echo) {
				Console.WriteLine("> " + line);
			}
			if (line == "quit") {
				break;
			}
			// A failing command prints one line and the loop goes on, while the full trace goes to
			// standard error.
			try {
				Command(line);
			} catch (Exception e) {
				Console.WriteLine("error: " + e.GetType().Name + ": " + e.Message);
				Console.Error.WriteLine(e);
			}
		}
		if (prefsFile != null) {
			Engine.SavePrefs(prefsFile);
		}
		return 0;
	}

	/// <summary>
	/// The folder holding Resources/ and Game.slnx, from the current directory up, else from the
	/// program's own folder up.
	/// </summary>
	static string FindRoot() {
		// The current directory is searched before the program's folder, and when neither has a
		// match the current directory is used.
		foreach (string start in new string[] {Directory.GetCurrentDirectory(), AppContext.BaseDirectory}) {
			for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent) {
				if (Directory.Exists(Path.Combine(dir.FullName, "Resources")) && File.Exists(Path.Combine(dir.FullName, "Game.slnx"))) {
					return dir.FullName;
				}
			}
		}
		return Directory.GetCurrentDirectory();
	}

	public static void Command(string line) {
		string[] words = line.Split(new char[] {' ', '\t'}, StringSplitOptions.RemoveEmptyEntries);
		// Rest keeps the inner spaces, so "click Play Button" looks up the whole name.
		string rest = line.Substring(words[0].Length).Trim();
		Vector3 point;
		// The point is parsed for every command, but only a line of exactly three words gives one.
		bool hasPoint = TryPoint(words, out point);
		switch (words[0]) {
			case "show":
				Show();
				return;
			case "prefs":
				// Ordinal sorting keeps the listing stable, whatever the dictionary order or
				// culture.
				foreach (KeyValuePair<string, object> p in Engine.Prefs.OrderBy(p => p.Key, StringComparer.Ordinal)) {
					Console.WriteLine(p.Key + " = " + Convert.ToString(p.Value, CultureInfo.InvariantCulture));
				}
				return;
			case "wait":
				float seconds;
				// Engine.Run rounds up to whole frames: "wait 0.5" runs 30 frames, and "wait 0.01"
				// still runs one.
				if (words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) {
					Engine.Run(seconds);
					return;
				}
				break;
			case "click":
				// "click 10 20" uses the point, while "click 10" or "click Quit" is treated as a
				// name.
				if (!hasPoint && rest.Length > 0) {
					if (!TryFind(rest, out point)) {
						Console.WriteLine("no active object named " + rest + " with a GUITexture or a collider");
						return;
					}
					hasPoint = true;
				}
				if (hasPoint) {
					Click(0, point);
					return;
				}
				break;
			case "rclick":
				if (hasPoint) {
					Click(1, point);
					return;
				}
				break;
			case "press":
			case "move":
			case "release":
				if (hasPoint) {
					Engine.SetMouse(point);
					// Move leaves the buttons as they are, and press or release sets button 0.
					if (words[0] != "move") {
						Engine.SetButton(0, words[0] == "press");
					}
					Engine.Frame(Step);
					return;
				}
				break;
			case "touch":
				if (hasPoint) {
					// Touches last one frame each, so Began and Ended are seen on consecutive
					// frames.
					Engine.SetTouches(new Touch(point, TouchPhase.Began));
					Engine.Frame(Step);
					Engine.SetTouches(new Touch(point, TouchPhase.Ended));
					Engine.Frame(Step);
					Frames(Settle);
					return;
				}
				break;
		}
		// Commands with wrong arguments break out of the switch and end here too.
		Console.WriteLine("unknown command: " + line);
		Console.WriteLine(Usage);
	}

	static bool TryPoint(string[] words, out Vector3 point) {
		float x, y;
		point = Vector3.zero;
		// The invariant culture makes "1.5" parse the same way in any locale.
		if (words.Length == 3 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
				&& float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y)) {
			point = new Vector3(x, y, 0);
			return true;
		}
		return false;
	}

	static void Click(int button, Vector3 point) {
		// The button is down for one frame and up on the next, so scripts see both the press and
		// the release.
		Engine.SetMouse(point);
		Engine.SetButton(button, true);
		Engine.Frame(Step);
		Engine.SetButton(button, false);
		Engine.Frame(Step);
		Frames(Settle);
	}

	static void Frames(int count) {
		for (int i = 0; i < count; i++) {
			Engine.Frame(Step);
		}
	}

	/// <summary>
	/// The screen point of the first live active object called name (or name(Clone)): the centre of
	/// an enabled GUITexture first, else of a collider through Camera.main, else of a hidden
	/// GUITexture.
	/// </summary>
	static bool TryFind(string name, out Vector3 point) {
		List<GameObject> found = Engine.SceneObjects.Where(g => Active(g) && (g.name == name || g.name == name + "(Clone)")).ToList();
		// An enabled GUITexture wins over a collider, and a disabled one is used only when neither
		// is found.
		GameObject gui = found.FirstOrDefault(g => g.GetComponent<GUITexture>() != null && g.GetComponent<GUITexture>().enabled);
		GameObject solid = found.FirstOrDefault(g => g.GetComponent<Collider>() != null);
		if (gui == null && solid == null) {
			gui = found.FirstOrDefault(g => g.GetComponent<GUITexture>() != null);
		}
		if (gui != null) {
			Vector3 p = gui.transform.position;
			// GUITexture positions are screen fractions: on a 1024-wide screen, x 0.5 gives pixel
			// 512.
			point = new Vector3(p.x * Screen.width, p.y * Screen.height, 0);
			return true;
		}
		if (solid != null && Camera.main != null) {
			point = Camera.main.WorldToScreenPoint(solid.transform.position);
			// Depth is dropped, since a mouse position has none.
			point.z = 0;
			return true;
		}
		point = Vector3.zero;
		return false;
	}

	/// <summary>
	/// Prints the screen, one line an item. Objects and effects off the camera's view are named
	/// together on one line, text meshes off it only counted.
	/// </summary>
	static void Show() {
		// The three loops print GUI textures first, then texts, then world objects and effects.
		Console.WriteLine("scene " + Engine.CurrentScene + " (" + Screen.width + "x" + Screen.height + ")");
		List<GameObject> live = Engine.SceneObjects.Where(Active).ToList();
		List<string> offScreen = new List<string>();
		int meshesOff = 0;
		foreach (GameObject go in live) {
			GUITexture gui = go.GetComponent<GUITexture>();
			if (gui != null && gui.enabled) {
				Vector3 p = go.transform.position;
				Vector3 s = go.transform.localScale;
				// The corner is the centre minus half the size: centre 0.5 and scale 0.2 on 1024
				// pixels give 410 and a width of 205.
				Console.WriteLine("gui " + go.name + " [" + (gui.texture != null ? gui.texture.name : "-") + "] "
					+ Px((p.x - s.x / 2) * Screen.width) + "," + Px((p.y - s.y / 2) * Screen.height) + " "
					+ Px(s.x * Screen.width) + "x" + Px(s.y * Screen.height));
			}
		}
		foreach (GameObject go in live) {
			GUIText text = go.GetComponent<GUIText>();
			if (text != null && text.enabled) {
				Console.WriteLine("text " + go.name + " \"" + Escape(text.text) + "\"");
			}
			TextMesh mesh = go.GetComponent<TextMesh>();
			if (mesh != null && go.renderer != null && go.renderer.enabled) {
				string at;
				if (OnScreen(go.transform.position, out at)) {
					Console.WriteLine("mesh " + go.name + " \"" + Escape(mesh.text) + "\" at " + at);
				} else {
					meshesOff++;
				}
			}
		}
		foreach (GameObject go in live) {
			FrameController frames = go.GetComponent<FrameController>();
			ParticleEmitter emitter = go.GetComponent<ParticleEmitter>();
			string at;
			if (go.GetComponent<Collider>() != null || frames != null) {
				if (OnScreen(go.transform.position, out at)) {
					// Reading renderer.material gives the renderer its own copy of the material,
					// so show does this as a side effect.
					Texture texture = go.renderer != null ? go.renderer.material.GetTexture("_MainTex") : null;
					Console.WriteLine("object " + go.name + " at " + at + (texture != null ? " [" + texture.name + "]" : "")
						+ (frames != null ? " frame " + frames.Frame : ""));
				} else {
					offScreen.Add(go.name);
				}
			}
			// Emitters with no live particles are not listed.
			if (emitter != null && emitter.particleCount > 0) {
				if (OnScreen(go.transform.position, out at)) {
					Console.WriteLine("effect " + go.name + " at " + at + " particles " + emitter.particleCount);
				} else {
					offScreen.Add(go.name);
				}
			}
		}
		if (offScreen.Count > 0) {
			Console.WriteLine("off screen: " + string.Join(", ", offScreen));
		}
		if (meshesOff > 0) {
			Console.WriteLine("off screen: " + meshesOff + " text meshes");
		}
		// Print clears each list after printing it, so the next show starts empty.
		Print("loaded", Engine.ScenesLoaded);
		Print("sound", Engine.Sounds);
		Print("url", Engine.Urls);
		Print("screenshot", Engine.Screenshots);
		Print("log", Engine.Logs);
	}

	/// <summary>
	/// The pixel position of a world point through Camera.main, and whether it lies in view.
	/// </summary>
	static bool OnScreen(Vector3 world, out string at) {
		Camera cam = Camera.main;
		if (cam == null) {
			at = "(no camera)";
			// Without a camera, everything counts as on screen so that nothing is hidden.
			return true;
		}
		Vector3 p = cam.WorldToScreenPoint(world);
		at = Px(p.x) + "," + Px(p.y);
		// A point with z of 0 or less is behind the camera, even if x and y fall inside the
		// screen.
		return p.z > 0 && p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height;
	}

	/// <summary>
	/// Active, and so are all its parents.
	/// </summary>
	static bool Active(GameObject go) {
		// One inactive ancestor is enough to make the object count as inactive.
		for (Transform t = go.transform; t != null; t = t.parent) {
			if (!t.gameObject.active) {
				return false;
			}
		}
		return true;
	}

	static void Print(string what, List<string> record) {
		foreach (string item in record) {
			Console.WriteLine(what + " " + Escape(item));
		}
		record.Clear();
	}

	static string Px(float value) {
		// Math.Round sends midpoints to the even number, so 2.5 prints 2 and 3.5 prints 4.
		return Math.Round(value).ToString(CultureInfo.InvariantCulture);
	}

	static string Escape(string s) {
		// Escaping newlines keeps each printed item on one line.
		return s == null ? "" : s.Replace("\n", "\\n");
	}
}
