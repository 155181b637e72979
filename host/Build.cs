using System.Reflection;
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

	/// <summary>
	/// Makes the component's object a child of parent; returns the component.
	/// </summary>
	public static T Child<T>(GameObject parent, T component) where T : Component {
		Child(parent, component.gameObject);
		return component;
	}

	/// <summary>
	/// A pop-up's root at the origin (so Instantiate at zero keeps its GUI in place) with the
	/// AudioSource that Notification uses, and a background child.
	/// </summary>
	public static GameObject Note(string name, out GUITexture background) {
		GameObject root = new GameObject(name);
		root.AddComponent<AudioSource>();
		background = Child(root, Gui("background", "Menu/notificationBackground", 0.5f, 0.5f, 0.6f, 0.5f));
		return root;
	}

	/// <summary>
	/// A blank texture the scene sets itself (not one a script loads).
	/// </summary>
	public static Texture2D Tex(string name) {
		Texture2D texture = new Texture2D();
		texture.name = name;
		return texture;
	}

	/// <summary>
	/// A drawn box at a world position: a Renderer, and a Collider when solid.
	/// </summary>
	public static GameObject Shape(string name, Vector3 position, Vector3 scale, bool solid) {
		GameObject go = Object(name, position, scale);
		go.AddComponent<Renderer>();
		if (solid) {
			go.AddComponent<Collider>();
		}
		return go;
	}

	/// <summary>
	/// A TextMesh with its Renderer at a world position.
	/// </summary>
	public static TextMesh Mesh(string name, string text, Vector3 position) {
		GameObject go = Object(name, position, new Vector3(1, 1, 1));
		go.AddComponent<Renderer>();
		TextMesh mesh = go.AddComponent<TextMesh>();
		mesh.text = text;
		return mesh;
	}

	/// <summary>
	/// A perspective camera tagged MainCamera.
	/// </summary>
	public static Camera MainCamera(string name, Vector3 position) {
		GameObject go = Object(name, position, new Vector3(1, 1, 1));
		go.tag = "MainCamera";
		return go.AddComponent<Camera>();
	}

	/// <summary>
	/// The music prefab: one MusicManager (tag MusicManager) with an AudioSource holding the menu music.
	/// </summary>
	public static GameObject Music() {
		GameObject go = new GameObject("music");
		go.tag = GameObjectTags.MusicManager;
		AudioSource source = go.AddComponent<AudioSource>();
		MusicManager manager = go.AddComponent<MusicManager>();
		manager.menuMusic = Clip("menuMusic");
		manager.levelMusic = Clip("levelMusic");
		source.clip = manager.menuMusic;
		return Engine.MakePrefab(go);
	}

	/// <summary>
	/// The sound effects prefab: a SoundEffectManager with an AudioSource and a blank clip, named
	/// after its field, in every clip field, and four degradation noises.
	/// </summary>
	public static GameObject SoundEffects() {
		GameObject go = new GameObject("soundEffects");
		go.AddComponent<AudioSource>();
		SoundEffectManager manager = go.AddComponent<SoundEffectManager>();
		foreach (FieldInfo field in typeof(SoundEffectManager).GetFields()) {
			if (field.FieldType == typeof(AudioClip)) {
				field.SetValue(manager, Clip(field.Name));
			}
		}
		manager.degradationNoises = new AudioClip[] { Clip("degradation1"), Clip("degradation2"), Clip("degradation3"), Clip("degradation4") };
		return Engine.MakePrefab(go);
	}
}
