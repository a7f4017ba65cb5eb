// Stand-in of the Unity engine (not Unity itself): objects, components, the hierarchy, cloning and
// destruction, run by the frame loop in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		[NonSerialized] internal bool destroyed, destroying;
		[NonSerialized] string _name;

		public virtual string name { get { return _name; } set { _name = value; } }

		/// <summary>A destroyed object compares equal to null, as in the engine.</summary>
		public static bool operator ==(Object a, Object b) {
			bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object other) { return other == null ? destroyed : ReferenceEquals(this, other); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static T Instantiate<T>(T original) where T : Object {
			return Clone(original, null, false, Vector3.zero, Quaternion.identity);
		}
		public static T Instantiate<T>(T original, Transform parent) where T : Object {
			return Clone(original, parent, false, Vector3.zero, Quaternion.identity);
		}
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
			return Clone(original, null, true, position, rotation);
		}

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void Destroy(Object obj) {
			if (obj == null || obj.destroying)
				return;
			obj.destroying = true;
			Engine.toDestroy.Add(obj);
		}

		public static void DontDestroyOnLoad(Object obj) {
			GameObject go = obj is Component ? ((Component)obj).gameObject : (GameObject)obj;
			// This marks the root of whatever hierarchy the object is in, even when given a child.
			// Unity keeps only root objects and warns when given a child.
			go.transform.root.gameObject.keep = true;
		}

		/// <summary>
		/// Clones the whole tree of the original's object: new components, fields copied, and
		/// references into the tree pointed at the clones.
		/// </summary>
		static T Clone<T>(T original, Transform parent, bool world, Vector3 position, Quaternion rotation) where T : Object {
			if (original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original is Component ? ((Component)(Object)original).gameObject : (GameObject)(Object)original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree(source, map);
			copy.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map) {
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields(pair.Key, pair.Value, map);
			}
			copy.transform.SetParentRaw(world ? null : parent);
			copy.transform.localPosition = world ? position : source.transform.localPosition;
			copy.transform.localRotation = world ? rotation : source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			if (copy.activeInHierarchy)
				Engine.Activate(copy);
			return (T)map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map) {
			GameObject copy = new GameObject(source.name, false);
			copy.activeSelf = source.activeSelf;
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.components) {
				if (c is Transform)
					continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.gameObject = copy;
				copy.components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in source.transform.children) {
				GameObject cc = CloneTree(child.gameObject, map);
				cc.transform.localPosition = child.localPosition;
				cc.transform.localRotation = child.localRotation;
				cc.transform.localScale = child.localScale;
				cc.transform.SetParentRaw(copy.transform);
			}
			return copy;
		}

		/// <summary>
		/// Copies what the engine would save: every field of its own types, the public fields of
		/// the game's, delegates and [NonSerialized] fields left out.
		/// </summary>
		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map) {
			for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					bool engine = t.Assembly == typeof(Object).Assembly;
					// Private fields of the game's types are skipped even when marked
					// [SerializeField]. Unity does copy those fields.
					if ((!engine && !f.IsPublic) || f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType))
						continue;
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
		}

		static object Remap(object value, Dictionary<Object, Object> map) {
			if (value is Object && map.ContainsKey((Object)value))
				return map[(Object)value];
			if (value is Array) {
				Array a = (Array)((Array)value).Clone();
				for (int i = 0; i < a.Length; i++)
					a.SetValue(Remap(a.GetValue(i), map), i);
				return a;
			}
			if (value is IList && value.GetType().IsGenericType) {
				IList l = (IList)Activator.CreateInstance(value.GetType());
				foreach (object o in (IList)value)
					l.Add(Remap(o, map));
				return l;
			}
			// Any other value comes back as it is, and that includes instances of plain
			// serializable classes, also inside rebuilt arrays and lists. So the clone shares them
			// with the original, whereas Unity gives the clone its own copies.
			return value;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
		public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }

		/// <summary>Engine work of the component, once a frame while its object is active.</summary>
		internal virtual void Tick() { }
	}

	public class Behaviour : Component {
		bool _enabled = true;

		public bool enabled {
			get { return _enabled; }
			set {
				if (_enabled == value)
					return;
				// Only switching a script on sends a message here. Switching it off sends no
				// OnDisable, which Unity does call.
				_enabled = value;
				if (value && this is MonoBehaviour && gameObject.activeInHierarchy)
					Engine.Send(this, "OnEnable");
			}
		}
		public bool isActiveAndEnabled { get { return _enabled && gameObject.activeInHierarchy && !destroyed; } }
	}

	public class MonoBehaviour : Behaviour {
		[NonSerialized] internal bool awoken, started;
	}

	public class ScriptableObject : Object {
		public static T CreateInstance<T>() where T : ScriptableObject, new() { return new T(); }
	}

	public sealed class GameObject : Object {
		[NonSerialized] internal List<Component> components = new List<Component>();
		[NonSerialized] internal bool keep;
		public bool activeSelf { get; internal set; }
		public Transform transform { get; private set; }

		public GameObject(string name) : this(name, true) {
		}

		internal GameObject(string name, bool inScene) {
			this.name = name;
			activeSelf = true;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			if (inScene)
				Engine.roots.Add(this);
		}

		public GameObject gameObject { get { return this; } }

		public bool activeInHierarchy {
			get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value) {
			bool was = activeInHierarchy;
			// Deactivating sends nothing here, while Unity calls OnDisable on the active scripts
			// it switches off.
			activeSelf = value;
			if (!was && activeInHierarchy)
				Engine.Activate(this);
		}

		public T AddComponent<T>() where T : Component {
			T c = (T)Activator.CreateInstance(typeof(T), true);
			c.gameObject = this;
			components.Add(c);
			if (activeInHierarchy)
				Engine.Awake(c);
			return c;
		}

		public T GetComponent<T>() {
			foreach (Component c in components)
				if (c is T && !c.destroyed)
					return (T)(object)c;
			return default(T);
		}

		public T GetComponentInChildren<T>() {
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : default(T);
		}

		/// <summary>Depth first, this object first; inactive objects only when asked.</summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
			List<T> list = new List<T>();
			Collect(list, includeInactive);
			return list.ToArray();
		}

		internal void Collect<T>(List<T> list, bool includeInactive) {
			if (!includeInactive && !activeInHierarchy)
				return;
			foreach (Component c in components)
				if (c is T && !c.destroyed)
					list.Add((T)(object)c);
			foreach (Transform child in transform.children)
				child.gameObject.Collect(list, includeInactive);
		}

		/// <summary>Calls the method of that name, public or not, on every script of the object.</summary>
		public void SendMessage(string methodName, object arg = null) {
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour && !c.destroyed)
					Engine.Send(c, methodName, arg);
		}
	}

	public enum Space { World, Self }

	public class Transform : Component {
		[NonSerialized] internal List<Transform> children = new List<Transform>();
		[NonSerialized] Transform _parent;
		public Vector3 localPosition, localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;

		public Transform parent {
			get { return _parent; }
			set { SetParent(value); }
		}

		public Transform root { get { return _parent == null ? this : _parent.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		/// <summary>
		/// This matches only the name of a direct child. Unity's Find also accepts a
		/// slash-separated path through descendants.
		/// </summary>
		public Transform Find(string n) {
			foreach (Transform t in children)
				if (t.gameObject.name == n)
					return t;
			return null;
		}

		internal Vector3 lossyScale { get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); } }

		public Vector3 position {
			get { return _parent == null ? localPosition : _parent.position + _parent.rotation * Vector3.Scale(_parent.lossyScale, localPosition); }
			set {
				if (_parent == null) {
					localPosition = value;
					return;
				}
				Vector3 s = _parent.lossyScale, p = Quaternion.Inverse(_parent.rotation) * (value - _parent.position);
				localPosition = new Vector3(p.x / s.x, p.y / s.y, p.z / s.z);
			}
		}

		public Quaternion rotation {
			get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		/// <summary>Keeps the world position, rotation and scale.</summary>
		public void SetParent(Transform p) {
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			bool was = gameObject.activeInHierarchy;
			SetParentRaw(p);
			position = pos;
			rotation = rot;
			if (p != null) {
				Vector3 s = p.lossyScale;
				localScale = new Vector3(scale.x / s.x, scale.y / s.y, scale.z / s.z);
			} else
				localScale = scale;
			if (!was && gameObject.activeInHierarchy)
				Engine.Activate(gameObject);
		}

		internal void SetParentRaw(Transform p) {
			if (_parent != null)
				_parent.children.Remove(this);
			else
				Engine.roots.Remove(gameObject);
			_parent = p;
			if (p != null)
				p.children.Add(this);
			else
				Engine.roots.Add(gameObject);
		}

		/// <summary>In the object's own axes unless told otherwise.</summary>
		public void Translate(Vector3 v, Space space = Space.Self) {
			position = position + (space == Space.Self ? rotation * v : v);
		}

		public void Translate(float x, float y, float z) {
			Translate(new Vector3(x, y, z));
		}
	}
}
