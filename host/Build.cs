using UnityEngine;

/// <summary>
/// Small helpers the scene builders share: objects, GUI elements, sounds and prefabs made in code.
/// </summary>
public static class Build {

	/// <summary>
	/// An empty object at a world position with a scale (a collider's box size).
	/// </summary>
	public static GameObject Object(string name, Vector3 position, Vector3 scale) {
		GameObject go = new GameObject(name);
		go.transform.position = position;
		go.transform.localScale = scale;
		return go;
	}

	/// <summary>
	/// A GUITexture centred at (x, y) in viewport space, w by h of the screen, showing a
	/// Resources image.
	/// </summary>
	public static GUITexture Gui(string name, string texturePath, float x, float y, float w, float h) {
		GUITexture gui = Object(name, new Vector3(x, y, 0), new Vector3(w, h, 1)).AddComponent<GUITexture>();
		gui.texture = Resources.Load(texturePath) as Texture;
		return gui;
	}

	/// <summary>
	/// A GUIText at (x, y) in viewport space.
	/// </summary>
	public static GUIText Text(string name, string text, float x, float y) {
		GUIText label = Object(name, new Vector3(x, y, 0), new Vector3(1, 1, 1)).AddComponent<GUIText>();
		label.text = text;
		return label;
	}

	/// <summary>
	/// A blank sound.
	/// </summary>
	public static AudioClip Clip(string name) {
		AudioClip clip = new AudioClip();
		clip.name = name;
		return clip;
	}

	/// <summary>
	/// Makes a child of parent.
	/// </summary>
	public static GameObject Child(GameObject parent, GameObject child) {
		child.transform.parent = parent.transform;
		return child;
	}
}
