// Part of a plain stand-in for the Unity engine's runtime, written for this project: camera,
// drawing, GUI, sound and particle components, and the assets they use. Nothing is drawn or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine {

	/// <summary>
	/// A perspective camera looking along its forward (+z unrotated); vertical fieldOfView in
	/// degrees, aspect from the screen. The four conversions are exact inverses of one another.
	/// </summary>
	public sealed class Camera : Behaviour {
		public float fieldOfView = 60;

		public float aspect {
			get { return (float)Screen.width / Screen.height; }
		}

		/// <summary>The first enabled camera tagged MainCamera on an active scene object.</summary>
		public static Camera main {
			get {
				foreach (Camera c in Engine.Live<Camera>()) {
					if (c.enabled && c.gameObject.tag == "MainCamera") {
						return c;
					}
				}
				return null;
			}
		}

		public static Camera mainCamera {
			get { return main; }
		}

		float TanHalf {
			get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); }
		}

		/// <summary>Viewport (0..1 across the screen) with z the depth along the camera's forward.</summary>
		public Vector3 WorldToViewportPoint(Vector3 world) {
			Vector3 local = Quaternion.Inverse(transform.rotation) * (world - transform.position);
			float h = local.z * TanHalf;
			return new Vector3(local.x / (h * aspect) * 0.5f + 0.5f, local.y / h * 0.5f + 0.5f, local.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 viewport) {
			float h = viewport.z * TanHalf;
			Vector3 local = new Vector3((viewport.x - 0.5f) * 2 * h * aspect, (viewport.y - 0.5f) * 2 * h, viewport.z);
			return transform.position + transform.rotation * local;
		}

		/// <summary>Screen pixels (0,0 bottom left) with z the depth along the camera's forward.</summary>
		public Vector3 WorldToScreenPoint(Vector3 world) {
			Vector3 v = WorldToViewportPoint(world);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 screen) {
			return ViewportToWorldPoint(new Vector3(screen.x / Screen.width, screen.y / Screen.height, screen.z));
		}

		/// <summary>A ray from the camera through the screen point.</summary>
		public Ray ScreenPointToRay(Vector3 screen) {
			return new Ray(transform.position, ScreenToWorldPoint(new Vector3(screen.x, screen.y, 1)) - transform.position);
		}
	}

	/// <summary>
	/// Draws its object with a material. Reading material gives this renderer its own copy first,
	/// as the engine does.
	/// </summary>
	public class Renderer : Component {
		public bool enabled = true;
		Material materialField;
		[NonSerialized] bool ownMaterial;

		public Material material {
			get { return Material.Own(ref materialField, ref ownMaterial); }
			set {
				materialField = value;
				ownMaterial = true;
			}
		}
	}

	/// <summary>
	/// A colour, a shader and named textures with their scale and offset.
	/// </summary>
	public class Material : Object {
		public Color color = Color.white;
		public Shader shader;
		internal Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		internal Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();
		internal Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

		public Material() {
		}

		/// <summary>A copy of another material.</summary>
		public Material(Material source) {
			name = source.name;
			color = source.color;
			shader = source.shader;
			textures = new Dictionary<string, Texture>(source.textures);
			scales = new Dictionary<string, Vector2>(source.scales);
			offsets = new Dictionary<string, Vector2>(source.offsets);
		}

		/// <summary>A holder's material: its own copy (of field, or a new one) made on the first read.</summary>
		internal static Material Own(ref Material field, ref bool own) {
			if (!own) {
				field = field == null ? new Material() : new Material(field);
				own = true;
			}
			return field;
		}

		public void SetTexture(string propertyName, Texture texture) {
			textures[propertyName] = texture;
		}

		public Texture GetTexture(string propertyName) {
			Texture t;
			return textures.TryGetValue(propertyName, out t) ? t : null;
		}

		public void SetTextureScale(string propertyName, Vector2 scale) {
			scales[propertyName] = scale;
		}

		public void SetTextureOffset(string propertyName, Vector2 offset) {
			offsets[propertyName] = offset;
		}

		public Vector2 GetTextureOffset(string propertyName) {
			Vector2 v;
			return offsets.TryGetValue(propertyName, out v) ? v : new Vector2(0, 0);
		}
	}

	/// <summary>
	/// A shader, known by name only.
	/// </summary>
	public sealed class Shader : Object {
		internal static Dictionary<string, Shader> found = new Dictionary<string, Shader>();

		/// <summary>The shader of that name (the same object for the same name).</summary>
		public static Shader Find(string name) {
			Shader s;
			if (!found.TryGetValue(name, out s)) {
				s = new Shader();
				s.name = name;
				found[name] = s;
			}
			return s;
		}
	}

	/// <summary>
	/// An image asset.
	/// </summary>
	public class Texture : Object {
	}

	/// <summary>
	/// A 2D image (blank: the stand-in keeps no pixels).
	/// </summary>
	public class Texture2D : Texture {
	}

	/// <summary>
	/// A flat image in viewport space: centre at transform.position (x, y), size
	/// transform.localScale (x, y) as fractions of the screen.
	/// </summary>
	public sealed class GUITexture : Behaviour {
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);

		/// <summary>The rectangle in viewport space.</summary>
		internal Rect ViewportRect {
			get {
				Vector3 p = transform.position;
				Vector3 s = transform.localScale;
				return new Rect(p.x - s.x / 2, p.y - s.y / 2, s.x, s.y);
			}
		}

		/// <summary>True when the screen point lies inside the rectangle (enabled is not checked).</summary>
		public bool HitTest(Vector3 screenPosition) {
			Rect r = ViewportRect;
			float x = screenPosition.x / Screen.width;
			float y = screenPosition.y / Screen.height;
			return x >= r.xMin && x <= r.xMax && y >= r.yMin && y <= r.yMax;
		}
	}

	/// <summary>
	/// A line of text in viewport space at transform.position (x, y); colour from its material.
	/// </summary>
	public sealed class GUIText : Behaviour {
		public string text = "";
		Material materialField;
		[NonSerialized] bool ownMaterial;

		/// <summary>Reading it gives this text its own copy first, as the renderer's does.</summary>
		public Material material {
			get { return Material.Own(ref materialField, ref ownMaterial); }
			set {
				materialField = value;
				ownMaterial = true;
			}
		}
	}

	/// <summary>
	/// Text drawn in the world at its object's position; it brings a Renderer, as in the engine.
	/// </summary>
	[RequireComponent(typeof(Renderer))]
	public sealed class TextMesh : Component {
		public string text = "";
		public float offsetZ;
	}

	/// <summary>
	/// Editor line drawing; the stand-in draws nothing.
	/// </summary>
	public static class Gizmos {
		public static Color color = Color.white;

		public static void DrawLine(Vector3 from, Vector3 to) {
		}
	}

	/// <summary>
	/// A sound asset, known by its name.
	/// </summary>
	public sealed class AudioClip : Object {
	}

	/// <summary>
	/// Plays clips: Play and PlayOneShot record the clip's name in Engine.Sounds unless muted;
	/// isPlaying is true from Play until Stop.
	/// </summary>
	public sealed class AudioSource : Behaviour {
		public AudioClip clip;
		public bool mute;
		float volumeField = 1;
		bool playing;

		/// <summary>Between 0 and 1.</summary>
		public float volume {
			get { return volumeField; }
			set { volumeField = Mathf.Clamp01(value); }
		}

		public bool isPlaying {
			get { return playing; }
		}

		public void Play() {
			playing = clip != null;
			Record(clip);
		}

		public void Stop() {
			playing = false;
		}

		public void PlayOneShot(AudioClip oneShot) {
			Record(oneShot);
		}

		public void PlayOneShot(AudioClip oneShot, float volumeScale) {
			Record(oneShot);
		}

		void Record(AudioClip played) {
			if (played != null && !mute) {
				Engine.Sounds.Add(played.name);
			}
		}
	}

	/// <summary>
	/// One particle: where it is, its colour and the energy (seconds) it has left.
	/// </summary>
	public struct Particle {
		public Vector3 position;
		public Color color;
		public float energy;
	}

	/// <summary>
	/// Emits particles at its object's position: continuously while emit is true (between
	/// minEmission and maxEmission a second) or in batches through Emit. Each particle's energy
	/// runs down with time; it goes at 0.
	/// </summary>
	public class ParticleEmitter : Component {
		public bool emit = true;
		/// <summary>Emits one batch of minEmission to maxEmission particles at once, then stops.</summary>
		public bool oneShot;
		public float minEmission = 10;
		public float maxEmission = 10;
		public float minEnergy = 1;
		public float maxEnergy = 1;
		List<Particle> live = new List<Particle>();
		float owed;
		internal bool emitted;

		/// <summary>A copy of the live particles; assigning replaces them.</summary>
		public Particle[] particles {
			get { return live.ToArray(); }
			set { live = new List<Particle>(value ?? new Particle[0]); }
		}

		public int particleCount {
			get { return live.Count; }
		}

		public void Emit(int count) {
			for (int i = 0; i < count; i++) {
				Particle p = new Particle();
				p.position = transform.position;
				p.color = Color.white;
				p.energy = Random.Range(minEnergy, maxEnergy);
				live.Add(p);
				emitted = true;
			}
		}

		internal override void EngineUpdate(float dt) {
			for (int i = live.Count - 1; i >= 0; i--) {
				Particle p = live[i];
				p.energy -= dt;
				if (p.energy <= 0) {
					live.RemoveAt(i);
				} else {
					live[i] = p;
				}
			}
			if (emit && oneShot) {
				Emit((int)Random.Range(minEmission, maxEmission));
				emit = false;
			} else if (emit) {
				owed += Random.Range(minEmission, maxEmission) * dt;
				int n = (int)owed;
				owed -= n;
				Emit(n);
			}
		}
	}

	/// <summary>
	/// With autodestruct, destroys its object once its emitter has emitted, stopped emitting
	/// and has no particles left.
	/// </summary>
	public class ParticleAnimator : Component {
		public bool autodestruct;

		internal override void EngineUpdate(float dt) {
			ParticleEmitter e = GetComponent<ParticleEmitter>();
			if (autodestruct && e != null && e.emitted && !e.emit && e.particleCount == 0) {
				Destroy(gameObject);
			}
		}
	}
}
