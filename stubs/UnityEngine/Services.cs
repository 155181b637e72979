// Part of a plain stand-in for the Unity engine's runtime, written for this project: input, time,
// screen, application, prefs, resources and logging, all served by Engine.
using System;

namespace UnityEngine {

	/// <summary>
	/// The mouse and touches as the host set them for the current frame.
	/// </summary>
	public static class Input {
		public static Vector3 mousePosition {
			get { return Engine.mouse; }
		}

		public static bool GetMouseButton(int button) {
			return Engine.buttons[button];
		}

		/// <summary>True in the first frame the button is held.</summary>
		public static bool GetMouseButtonDown(int button) {
			return Engine.buttons[button] && !Engine.buttonsBefore[button];
		}

		/// <summary>True in the first frame the button is released.</summary>
		public static bool GetMouseButtonUp(int button) {
			return !Engine.buttons[button] && Engine.buttonsBefore[button];
		}

		public static int touchCount {
			get { return Engine.touches.Length; }
		}

		public static Touch GetTouch(int index) {
			return Engine.touches[index];
		}
	}

	/// <summary>
	/// A finger on the screen: where it is and what it is doing.
	/// </summary>
	public struct Touch {
		Vector2 m_position;
		TouchPhase m_phase;

		public Touch(Vector2 position, TouchPhase phase) {
			m_position = position;
			m_phase = phase;
		}

		public Vector2 position {
			get { return m_position; }
		}

		public TouchPhase phase {
			get { return m_phase; }
		}
	}

	/// <summary>
	/// What a touch is doing in this frame.
	/// </summary>
	public enum TouchPhase {
		Began,
		Moved,
		Ended
	}

	/// <summary>
	/// Scaled game time.
	/// </summary>
	public static class Time {
		/// <summary>Seconds of scaled time this frame took (the fixed step inside FixedUpdate).</summary>
		public static float deltaTime {
			get { return Engine.deltaTime; }
		}

		/// <summary>Scaled seconds since the start.</summary>
		public static float time {
			get { return (float)Engine.time; }
		}

		/// <summary>How fast game time runs; 0 stops FixedUpdate, physics and timed waits.</summary>
		public static float timeScale {
			get { return Engine.timeScale; }
			set { Engine.timeScale = value; }
		}
	}

	/// <summary>
	/// The screen size in pixels, fixed at 1024 by 768.
	/// </summary>
	public static class Screen {
		public static int width {
			get { return Engine.screenWidth; }
		}

		public static int height {
			get { return Engine.screenHeight; }
		}
	}

	/// <summary>
	/// Platforms the scripts tell apart; the desktop one is the default.
	/// </summary>
	public enum RuntimePlatform {
		WindowsPlayer,
		IPhonePlayer,
		Android
	}

	/// <summary>
	/// The running program: platform, scene loads, and requests that the host records.
	/// </summary>
	public static class Application {
		public static RuntimePlatform platform {
			get { return Engine.platform; }
		}

		/// <summary>Loads the scene at the end of the current frame.</summary>
		public static void LoadLevel(string name) {
			Engine.RequestScene(name);
		}

		/// <summary>Records the address in Engine.Urls.</summary>
		public static void OpenURL(string url) {
			Engine.Urls.Add(url);
		}

		/// <summary>Records the file name in Engine.Screenshots.</summary>
		public static void CaptureScreenshot(string filename) {
			Engine.Screenshots.Add(filename);
		}
	}

	/// <summary>
	/// Small named values kept in memory; the host may load and save them to a file.
	/// </summary>
	public static class PlayerPrefs {
		static T Get<T>(string key, T defaultValue) {
			object v;
			return Engine.prefs.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
		}

		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Engine.prefs[key] = value; }
		public static void SetFloat(string key, float value) { Engine.prefs[key] = value; }
		public static void SetString(string key, string value) { Engine.prefs[key] = value ?? ""; }
	}

	/// <summary>
	/// Assets by path: registered ones, else placeholder images under the resources folder.
	/// </summary>
	public static class Resources {
		public static Object Load(string path) {
			return Engine.Load(path);
		}
	}

	/// <summary>
	/// Logging into Engine.Logs.
	/// </summary>
	public static class Debug {
		public static void Log(object message) {
			Engine.Logs.Add(message == null ? "Null" : message.ToString());
		}

		public static void LogError(object message) {
			Engine.Logs.Add(message == null ? "Null" : message.ToString());
		}
	}
}
