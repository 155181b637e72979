// Part of a plain stand-in for the Unity engine's runtime, written for this project: objects,
// game objects, components, transforms, behaviours and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

	/// <summary>
	/// Base of everything the engine owns. Once destroyed and removed it compares equal to null.
	/// </summary>
	public class Object {
		[NonSerialized] string m_name = "";
		[NonSerialized] internal bool removed;

		public string name {
			get {
				Component c = this as Component;
				return c != null ? c.gameObject.name : m_name;
			}
			set {
				Component c = this as Component;
				if (c != null) {
					c.gameObject.name = value;
				} else {
					m_name = value;
				}
			}
		}

		static bool IsNull(Object o) {
			return ReferenceEquals(o, null) || o.removed;
		}

		public static bool operator ==(Object a, Object b) {
			bool an = IsNull(a);
			bool bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}

		public static implicit operator bool(Object o) {
			return !IsNull(o);
		}

		public override bool Equals(object other) {
			return other is Object ? this == (Object)other : (other == null && removed);
		}

		public override int GetHashCode() {
			return base.GetHashCode();
		}

		/// <summary>Destroys o at the end of the frame.</summary>
		public static void Destroy(Object o) {
			Destroy(o, 0);
		}

		/// <summary>Destroys o after t seconds of scaled time.</summary>
		public static void Destroy(Object o, float t) {
			if (!IsNull(o)) {
				Engine.Destroy(o, t);
			}
		}

		/// <summary>Keeps o (a component's object for a component) through scene loads.</summary>
		public static void DontDestroyOnLoad(Object o) {
			GameObject go = o is Component ? ((Component)o).gameObject : o as GameObject;
			if (go != null) {
				go.keepOnLoad = true;
			}
		}

		/// <summary>The first component of that type on an active scene object.</summary>
		public static Object FindObjectOfType(Type type) {
			foreach (GameObject go in Engine.objects) {
				if (!go.removed && go.ActiveInHierarchy) {
					Component c = go.GetComponent(type);
					if (c != null) {
						return c;
					}
				}
			}
			return null;
		}

		public static Object Instantiate(Object original) {
			return Clone(original, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			return Clone(original, true, position, rotation);
		}

		/// <summary>
		/// Clones a game object (or a component's object, returning the matching component) with its
		/// children and their components; copied fields that point inside the original hierarchy
		/// point at the clones. Then Awake runs for the clones.
		/// </summary>
		static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation) {
			if (IsNull(original)) {
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject root = original as GameObject;
			if (root == null) {
				root = ((Component)original).gameObject;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<GameObject> sources = root.Hierarchy();
			List<GameObject> clones = new List<GameObject>();
			foreach (GameObject g in sources) {
				GameObject copy = new GameObject(g, g == root ? g.name + "(Clone)" : g.name);
				map[g] = copy;
				clones.Add(copy);
				foreach (Component c in g.components) {
					Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
					cc.gameObject = copy;
					copy.components.Add(cc);
					if (cc is Transform) {
						copy.transform = (Transform)cc;
					}
					map[c] = cc;
				}
			}
			foreach (GameObject g in sources) {
				foreach (Component c in g.components) {
					Copier.CopyFields(c, (Component)map[c], map);
				}
			}
			GameObject rootCopy = (GameObject)map[root];
			rootCopy.transform.parentField = null;
			if (place) {
				rootCopy.transform.position = position;
				rootCopy.transform.rotation = rotation;
			}
			foreach (GameObject g in clones) {
				Engine.objects.Add(g);
			}
			foreach (GameObject g in clones) {
				foreach (Component c in g.components.ToArray()) {
					Engine.Added(c);
				}
			}
			return (Object)map[original];
		}
	}

	/// <summary>
	/// Copies the fields a clone takes: public fields of scripts, all fields of engine components
	/// (except [NonSerialized] ones); arrays and lists as new copies, references remapped.
	/// </summary>
	static class Copier {
		static readonly Assembly engine = typeof(Object).Assembly;

		internal static void CopyFields(object from, object to, Dictionary<object, object> map) {
			Behaviour b = from as Behaviour;
			if (b != null) {
				((Behaviour)to).enabledField = b.enabledField;
			}
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType) {
				bool own = t.Assembly == engine;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || (!own && !f.IsPublic) || !Copyable(f.FieldType)) {
						continue;
					}
					f.SetValue(to, Copy(f.GetValue(from), map));
				}
			}
		}

		static bool Copyable(Type t) {
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) {
				return true;
			}
			if (t.IsArray) {
				return t.GetArrayRank() == 1 && Copyable(t.GetElementType());
			}
			if (t.IsGenericType) {
				return t.GetGenericTypeDefinition() == typeof(List<>) && Copyable(t.GetGenericArguments()[0]);
			}
			if (t.Assembly == engine) {
				return t.IsValueType;
			}
			return t.IsDefined(typeof(SerializableAttribute), false) && !t.Namespace.StartsWith("System", StringComparison.Ordinal);
		}

		static object Copy(object v, Dictionary<object, object> map) {
			if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) {
				return v;
			}
			object mapped;
			if (v is Object) {
				return map.TryGetValue(v, out mapped) ? mapped : v;
			}
			Array a = v as Array;
			if (a != null) {
				Array na = Array.CreateInstance(v.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) {
					na.SetValue(Copy(a.GetValue(i), map), i);
				}
				return na;
			}
			IList list = v as IList;
			if (list != null) {
				IList nl = (IList)Activator.CreateInstance(v.GetType());
				foreach (object item in list) {
					nl.Add(Copy(item, map));
				}
				return nl;
			}
			if (v.GetType().IsValueType && v.GetType().Assembly == engine) {
				return v;
			}
			object copy = Activator.CreateInstance(v.GetType(), true);
			CopyPublic(v, copy, map);
			return copy;
		}

		static void CopyPublic(object from, object to, Dictionary<object, object> map) {
			foreach (FieldInfo f in from.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) {
				if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && Copyable(f.FieldType)) {
					f.SetValue(to, Copy(f.GetValue(from), map));
				}
			}
		}
	}

	/// <summary>
	/// An object in the scene: a name, a tag, an active flag and its components (a Transform first).
	/// </summary>
	public sealed class GameObject : Object {
		[NonSerialized] internal List<Component> components = new List<Component>();
		[NonSerialized] internal bool prefab;
		[NonSerialized] internal bool keepOnLoad;
		[NonSerialized] bool activeField = true;
		[NonSerialized] Transform m_transform;
		public string tag = "Untagged";

		public GameObject(string name) {
			this.name = name;
			Engine.objects.Add(this);
			AddComponent<Transform>();
		}

		/// <summary>A bare copy for Instantiate: no components yet, not yet in the scene.</summary>
		internal GameObject(GameObject original, string name) {
			this.name = name;
			tag = original.tag;
			activeField = original.activeField;
		}

		public Transform transform {
			get { return m_transform; }
			internal set { m_transform = value; }
		}

		/// <summary>The object's own active flag; setting it true wakes components not yet awake.</summary>
		public bool active {
			get { return activeField; }
			set {
				bool wake = value && !activeField;
				activeField = value;
				if (wake && !prefab && !removed && !Engine.building && ActiveInHierarchy) {
					foreach (GameObject g in Hierarchy()) {
						foreach (Component c in g.components.ToArray()) {
							if (!c.awoken && g.ActiveInHierarchy) {
								Engine.Awake(c);
							}
						}
					}
				}
			}
		}

		/// <summary>Active, and so are all its parents.</summary>
		internal bool ActiveInHierarchy {
			get {
				for (Transform t = m_transform; t != null; t = t.parent) {
					if (!t.gameObject.activeField) {
						return false;
					}
				}
				return m_transform != null || activeField;
			}
		}

		/// <summary>This object and all its descendants, parents before children.</summary>
		internal List<GameObject> Hierarchy() {
			List<GameObject> all = new List<GameObject>();
			all.Add(this);
			for (int i = 0; i < all.Count; i++) {
				if (all[i].m_transform != null) {
					foreach (Transform child in all[i].m_transform.children) {
						all.Add(child.gameObject);
					}
				}
			}
			return all;
		}

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type) {
			foreach (RequireComponent need in type.GetCustomAttributes(typeof(RequireComponent), true)) {
				foreach (Type t in need.types) {
					if (t != null && GetComponent(t) == null) {
						AddComponent(t);
					}
				}
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			if (c is Transform && m_transform == null) {
				m_transform = (Transform)c;
			}
			Engine.Added(c);
			return c;
		}

		public T GetComponent<T>() where T : Component {
			foreach (Component c in components) {
				if (c is T && !c.removed) {
					return (T)c;
				}
			}
			return null;
		}

		public Component GetComponent(Type type) {
			foreach (Component c in components) {
				if (type.IsInstanceOfType(c) && !c.removed) {
					return c;
				}
			}
			return null;
		}

		/// <summary>A component whose type, or one of its base types, has that name.</summary>
		public Component GetComponent(string type) {
			foreach (Component c in components) {
				for (Type t = c.GetType(); t != null && !c.removed; t = t.BaseType) {
					if (t.Name == type) {
						return c;
					}
				}
			}
			return null;
		}

		/// <summary>Components of type T on this object and its active descendants.</summary>
		public T[] GetComponentsInChildren<T>() where T : Component {
			List<T> found = new List<T>();
			foreach (GameObject g in Hierarchy()) {
				if (g == (object)this || g.ActiveInHierarchy) {
					foreach (Component c in g.components) {
						if (c is T && !c.removed) {
							found.Add((T)c);
						}
					}
				}
			}
			return found.ToArray();
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public HingeJoint hingeJoint { get { return GetComponent<HingeJoint>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

		/// <summary>The first active scene object with that name.</summary>
		public static GameObject Find(string name) {
			foreach (GameObject go in Engine.objects) {
				if (!go.removed && go.name == name && go.ActiveInHierarchy) {
					return go;
				}
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag) {
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag) {
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in Engine.objects) {
				if (!go.removed && go.tag == tag && go.ActiveInHierarchy) {
					found.Add(go);
				}
			}
			return found.ToArray();
		}
	}

	/// <summary>
	/// Something attached to a GameObject.
	/// </summary>
	public class Component : Object {
		[NonSerialized] GameObject m_gameObject;
		[NonSerialized] internal bool awoken;

		public GameObject gameObject {
			get { return m_gameObject; }
			internal set { m_gameObject = value; }
		}

		public Transform transform { get { return m_gameObject.transform; } }

		public string tag {
			get { return m_gameObject.tag; }
			set { m_gameObject.tag = value; }
		}

		public Rigidbody rigidbody { get { return m_gameObject.rigidbody; } }
		public Collider collider { get { return m_gameObject.collider; } }
		public HingeJoint hingeJoint { get { return m_gameObject.hingeJoint; } }
		public Renderer renderer { get { return m_gameObject.renderer; } }
		public AudioSource audio { get { return m_gameObject.audio; } }
		public Camera camera { get { return m_gameObject.camera; } }
		public GUITexture guiTexture { get { return m_gameObject.guiTexture; } }
		public ParticleEmitter particleEmitter { get { return m_gameObject.particleEmitter; } }

		public T GetComponent<T>() where T : Component { return m_gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
		public Component GetComponent(string type) { return m_gameObject.GetComponent(type); }
		public T[] GetComponentsInChildren<T>() where T : Component { return m_gameObject.GetComponentsInChildren<T>(); }

		/// <summary>Per-frame work of an engine component (after Update), on active scene objects.</summary>
		internal virtual void EngineUpdate(float dt) {
		}
	}

	/// <summary>
	/// A component that can be enabled and disabled; disabled ones get no Update.
	/// </summary>
	public class Behaviour : Component {
		[NonSerialized] internal bool enabledField = true;

		public bool enabled {
			get { return enabledField; }
			set { enabledField = value; }
		}
	}

	/// <summary>
	/// Base of the scripts: messages found by name, and coroutines.
	/// </summary>
	public class MonoBehaviour : Behaviour {
		[NonSerialized] internal bool started;

		public void StartCoroutine(IEnumerator routine) {
			Engine.Start(this, routine, null);
		}

		/// <summary>Starts the coroutine method of that name, with value when it takes one.</summary>
		public void StartCoroutine(string methodName, object value) {
			MethodInfo m = Engine.Method(GetType(), methodName);
			if (m == null) {
				throw new MissingMethodException(GetType().Name, methodName);
			}
			IEnumerator routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new object[] { value } : null);
			Engine.Start(this, routine, methodName);
		}

		public void StartCoroutine(string methodName) {
			StartCoroutine(methodName, null);
		}

		/// <summary>Stops the coroutines started by name with that name.</summary>
		public void StopCoroutine(string methodName) {
			Engine.Stop(this, methodName);
		}
	}

	/// <summary>
	/// A running coroutine and when it resumes.
	/// </summary>
	sealed class Coroutine {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string name;
		internal int resumeFrame;
		internal double resumeTime;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string name) {
			this.owner = owner;
			this.routine = routine;
			this.name = name;
		}
	}

	/// <summary>
	/// Resumes a coroutine after that many seconds of scaled time.
	/// </summary>
	public sealed class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	/// <summary>
	/// Components that AddComponent adds first when they are missing.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute {
		internal Type[] types;

		public RequireComponent(Type requiredComponent) {
			types = new[] { requiredComponent };
		}
	}

	/// <summary>
	/// Axes for Translate: the object's own or the world's.
	/// </summary>
	public enum Space {
		World,
		Self
	}

	/// <summary>
	/// Position, rotation and scale, all in world terms, and the parent-child hierarchy. Moving an
	/// object moves its children by the same offset.
	/// </summary>
	public sealed class Transform : Component {
		Vector3 positionField;
		Quaternion rotationField = Quaternion.identity;
		Vector3 scaleField = new Vector3(1, 1, 1);
		internal Transform parentField;
		internal List<Transform> children = new List<Transform>();

		public Vector3 position {
			get { return positionField; }
			set {
				Vector3 delta = value - positionField;
				positionField = value;
				foreach (Transform child in children) {
					child.position = child.position + delta;
				}
			}
		}

		public Quaternion rotation {
			get { return rotationField; }
			set { rotationField = value; }
		}

		public Vector3 localScale {
			get { return scaleField; }
			set { scaleField = value; }
		}

		/// <summary>The parent; setting it moves nothing. A child given to a prefab becomes part of it.</summary>
		public Transform parent {
			get { return parentField; }
			set {
				if (parentField != null) {
					parentField.children.Remove(this);
				}
				parentField = value;
				if (value != null) {
					value.children.Add(this);
					if (value.gameObject.prefab) {
						Engine.MakePrefab(gameObject);
					}
				}
			}
		}

		/// <summary>Moves by v along the object's own axes.</summary>
		public void Translate(Vector3 v) {
			Translate(v, Space.Self);
		}

		public void Translate(Vector3 v, Space relativeTo) {
			position = position + (relativeTo == Space.Self ? rotationField * v : v);
		}

		/// <summary>Rotates by Euler angles (degrees) around the object's own axes.</summary>
		public void Rotate(Vector3 eulerAngles) {
			rotationField = rotationField * Quaternion.Euler(eulerAngles);
		}

		public void Rotate(float x, float y, float z) {
			Rotate(new Vector3(x, y, z));
		}

		/// <summary>A descendant by name, or a path of names separated by '/'.</summary>
		public Transform Find(string name) {
			Transform t = this;
			foreach (string part in name.Split('/')) {
				Transform next = null;
				foreach (Transform child in t.children) {
					if (!child.removed && child.gameObject.name == part) {
						next = child;
						break;
					}
				}
				if (next == null) {
					return null;
				}
				t = next;
			}
			return t;
		}

		public Transform FindChild(string name) {
			return Find(name);
		}
	}
}
