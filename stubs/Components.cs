// Stand-in of the Unity engine (not Unity itself): the built-in components the game uses. Nothing
// is drawn; renderers only keep their settings and bounds.
using System;
using System.Collections;

namespace UnityEngine {
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public class SelectionBase : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute {
		/// <summary>
		/// The type is ignored in this stub; Unity adds the required component when this class is
		/// added to an object.
		/// </summary>
		public RequireComponent(Type type) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class CreateAssetMenu : Attribute {
		public string fileName { get; set; }
		public string menuName { get; set; }
	}

	/// <summary>Orthographic only.</summary>
	public class Camera : Behaviour {
		public float orthographicSize = 5;
		public Color backgroundColor;

		/// <summary>The first active camera.</summary>
		public static Camera main {
			get {
				// Picks the first enabled camera among the roots; Unity instead looks for an
				// enabled camera tagged MainCamera, a tag this stub never checks.
				foreach (GameObject go in Engine.roots) {
					Camera c = go.GetComponentInChildren<Camera>();
					if (c != null && c.enabled)
						return c;
				}
				return null;
			}
		}

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		public Vector3 ViewportToWorldPoint(Vector3 v) {
			Vector3 p = transform.position;
			return new Vector3(p.x + (v.x - .5f) * 2 * orthographicSize * aspect, p.y + (v.y - .5f) * 2 * orthographicSize, p.z + v.z);
		}

		public Vector3 WorldToViewportPoint(Vector3 w) {
			Vector3 p = transform.position;
			return new Vector3((w.x - p.x) / (2 * orthographicSize * aspect) + .5f, (w.y - p.y) / (2 * orthographicSize) + .5f, w.z - p.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 s) {
			return ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));
		}
	}

	/// <summary>Keeps the UI in front of the camera: the engine moves it with the camera.</summary>
	public class Canvas : Behaviour {
	}

	public class Renderer : Component {
		public bool enabled = true;
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class Texture2D : Object {
		public int width, height;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Sprite : Object {
		public Texture2D texture;
		public Rect rect;
		public float pixelsPerUnit;

		/// <summary>
		/// The pivot is dropped in this stub, while a Unity sprite keeps it.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100) {
			return new Sprite { texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit };
		}
	}

	public class SpriteRenderer : Renderer {
		public Color color = Color.white;
		public Sprite sprite;

		/// <summary>The sprite's size in units, scaled, around the object's position.</summary>
		public override Bounds bounds {
			get {
				if (sprite == null)
					return base.bounds;
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(sprite.rect.width / sprite.pixelsPerUnit * Math.Abs(s.x), sprite.rect.height / sprite.pixelsPerUnit * Math.Abs(s.y), 0));
			}
		}
	}

	public class LineRenderer : Renderer {
		public Color startColor = Color.white, endColor = Color.white;
		public bool loop;
		Vector3[] positions = new Vector3[0];

		public int positionCount {
			get { return positions.Length; }
			set { Array.Resize(ref positions, value); }
		}

		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
	}

	/// <summary>Keeps no points: with autodestruct its object goes once the trail time has passed.</summary>
	public class TrailRenderer : Renderer {
		public float time = 5, widthMultiplier = 1;
		public Color startColor = Color.white, endColor = Color.white;
		public bool autodestruct;
		[NonSerialized] float age;

		public void Clear() { }

		internal override void Tick() {
			if (autodestruct && (age += Time.deltaTime) >= time)
				Destroy(gameObject);
		}
	}

	/// <summary>Alive for its duration after it starts; emits nothing.</summary>
	public class ParticleSystem : Component {
		public float duration = 1;
		public Color startColor = Color.white;
		[NonSerialized] float age;

		public struct MainModule {
			internal ParticleSystem system;
			public Color startColor { get { return system.startColor; } set { system.startColor = value; } }
		}

		public MainModule main { get { return new MainModule { system = this }; } }
		public bool IsAlive() { return age < duration; }
		internal override void Tick() { age += Time.deltaTime; }
	}

	public class Collider2D : Behaviour {
		public bool isTrigger;
	}

	public class CircleCollider2D : Collider2D {
		public float radius = .5f;

		internal float worldRadius {
			get {
				Vector3 s = transform.lossyScale;
				return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
			}
		}
	}

	public class Rigidbody2D : Component {
		public bool isKinematic;
	}

	public class AnimationEvent {
		public float time;
		public string functionName;
	}

	public class AnimationClip : Object {
		/// <summary>Set by the host: there are no curves to measure.</summary>
		public float length = 1;
		public AnimationEvent[] events = new AnimationEvent[0];

		public void AddEvent(AnimationEvent e) {
			Array.Resize(ref events, events.Length + 1);
			events[events.Length - 1] = e;
		}
	}

	public class AnimationState {
		public string name;
		public float time;
	}

	/// <summary>Plays its clip once over the clip's length, sending each event's function name to
	/// the object when its time passes.</summary>
	public class Animation : Behaviour, IEnumerable {
		public AnimationClip clip;
		[NonSerialized] AnimationState state;
		[NonSerialized] bool playing;

		AnimationState State() {
			if (state == null)
				state = new AnimationState { name = clip.name };
			return state;
		}

		public IEnumerator GetEnumerator() { return new[] { State() }.GetEnumerator(); }

		public void Play() {
			if (State().time >= clip.length)
				state.time = 0;
			playing = true;
		}

		public void Stop() {
			playing = false;
			State().time = 0;
		}

		internal override void Tick() {
			if (!playing || !enabled)
				return;
			float from = state.time, to = from + Time.deltaTime;
			state.time = to;
			if (to >= clip.length)
				playing = false;
			foreach (AnimationEvent e in clip.events)
				if (e.time > from && e.time <= to)
					gameObject.SendMessage(e.functionName);
		}
	}
}

namespace UnityEngine.UI {
	public class Graphic : Behaviour {
		public Color color = Color.white;
	}

	public class Image : Graphic {
	}

	public class Text : Graphic {
		public string text = "";
	}
}
