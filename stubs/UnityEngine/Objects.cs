// Stand-in for Unity, not Unity's code: objects, components, scripts, their messages and coroutines,
// only as far as the scripts in src/ call them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public virtual string name { get; set; }

		/// <summary>
		/// Only GameObjects can be cloned here and the rotation is ignored; Unity's Instantiate
		/// accepts any Object and applies the rotation.
		/// </summary>
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			GameObject clone = ((GameObject)original).Clone (null);
			clone.name += "(Clone)";
			clone.transform.position = position;
			GameObject.AwakeAll ();
			return clone;
		}

		/// <summary>
		/// A component passed here fails the cast, while Unity would remove just that component;
		/// the marked object leaves at the end of the frame, as it does in Unity.
		/// </summary>
		public static void Destroy (Object obj) {
			((GameObject)obj).destroyed = true;
		}

		public static void DontDestroyOnLoad (Object obj) {
			((GameObject)obj).kept = true;
		}

		public static T[] FindObjectsOfType<T> () where T : Object {
			return GameObject.Active ().SelectMany (g => g.components).OfType<T> ().ToArray ();
		}
	}

	public class GameObject : Object {
		internal static List<GameObject> level = new List<GameObject> ();
		internal List<Component> components = new List<Component> ();
		internal bool activeSelf = true, destroyed, kept;
		public string tag = "Untagged";
		public Transform transform;

		public GameObject (string name) {
			this.name = name;
			transform = AddComponent<Transform> ();
			level.Add (this);
		}

		public GameObject gameObject { get { return this; } }
		public AudioSource audio { get { return GetComponent<AudioSource> (); } }

		public T AddComponent<T> () where T : Component, new() {
			T c = new T ();
			c.gameObject = this;
			components.Add (c);
			return c;
		}

		public T GetComponent<T> () {
			return components.OfType<T> ().FirstOrDefault ();
		}

		public void SetActive (bool value) {
			activeSelf = value;
			AwakeAll ();
		}

		public static GameObject Find (string name) {
			return Active ().FirstOrDefault (g => g.name == name);
		}

		public static GameObject[] FindGameObjectsWithTag (string tag) {
			return Active ().Where (g => g.tag == tag).ToArray ();
		}

		/// <summary>Calls the method of that name on each script of this object.</summary>
		public void SendMessage (string methodName, object value = null) {
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour> ().ToList ()) {
				b.Receive (methodName, value);
			}
		}

		/// <summary>True when f holds for this object or one above it.</summary>
		internal bool Within (Func<GameObject, bool> f) {
			return f (this) || (transform.parent != null && transform.parent.gameObject.Within (f));
		}

		internal bool activeInHierarchy { get { return !Within (g => !g.activeSelf || g.destroyed); } }

		internal static List<GameObject> Active () {
			return level.Where (g => g.activeInHierarchy).ToList ();
		}

		/// <summary>Awake, in the order the objects were made, for scripts newly active in the level.</summary>
		internal static void AwakeAll () {
			if (Host.loading) {
				return;
			}
			foreach (MonoBehaviour b in FindObjectsOfType<MonoBehaviour> ()) {
				if (!b.awake) {
					b.awake = true;
					b.Receive ("Awake", null);
				}
			}
		}

		internal GameObject Clone (Transform parent) {
			GameObject g = new GameObject (name) { tag = tag, activeSelf = activeSelf };
			g.transform.parent = parent;
			g.transform.position = transform.position;
			foreach (Component c in components.Skip (1)) {
				Component copy = c.Copy ();
				copy.gameObject = g;
				g.components.Add (copy);
			}
			foreach (Transform child in transform.children) {
				child.gameObject.Clone (g.transform);
			}
			return g;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } }
		public Transform transform { get { return gameObject.transform; } }
		public Camera camera { get { return GetComponent<Camera> (); } }
		public AudioSource audio { get { return GetComponent<AudioSource> (); } }
		public Renderer renderer { get { return GetComponent<Renderer> (); } }

		public T GetComponent<T> () {
			return gameObject.GetComponent<T> ();
		}

		internal virtual Component Copy () {
			return (Component)MemberwiseClone ();
		}
	}

	public class Transform : Component {
		Vector3 local;
		Transform up;
		internal List<Transform> children = new List<Transform> ();

		/// <summary>Setting it keeps the world position.</summary>
		public Transform parent {
			get { return up; }
			set {
				Vector3 p = position;
				if (up != null) {
					up.children.Remove (this);
				}
				up = value;
				if (up != null) {
					up.children.Add (this);
				}
				position = p;
			}
		}

		public Vector3 position {
			// Position is the parent's position plus an offset, with no rotation or scale, which
			// Unity's Transform would apply.
			get { return up == null ? local : up.position + local; }
			set { local = up == null ? value : value - up.position; }
		}

		/// <summary>
		/// Matches direct children by name only; Unity's FindChild also accepts a path such as
		/// "a/b".
		/// </summary>
		public Transform FindChild (string name) {
			return children.FirstOrDefault (c => c.name == name);
		}
	}

	public class MonoBehaviour : Component {
		const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
		internal bool awake, started;

		internal override Component Copy () {
			MonoBehaviour b = (MonoBehaviour)base.Copy ();
			b.awake = b.started = false;
			return b;
		}

		public void StartCoroutine (string methodName) {
			StartCoroutine ((IEnumerator)GetType ().GetMethod (methodName, Any).Invoke (this, null));
		}

		public void StartCoroutine (IEnumerator routine) {
			Coroutine c = new Coroutine { owner = this, routine = routine };
			if (c.Step ()) {
				Coroutine.running.Add (c);
			}
		}

		/// <summary>A message, found by name, with or without its one parameter; errors are logged, as Unity does.</summary>
		internal void Receive (string message, object value) {
			MethodInfo m = GetType ().GetMethod (message, Any);
			if (m == null || !gameObject.activeInHierarchy) {
				return;
			}
			try {
				object result = m.Invoke (this, m.GetParameters ().Length == 1 ? new[] { value } : null);
				if (result is IEnumerator) {
					StartCoroutine ((IEnumerator)result);
				}
			} catch (TargetInvocationException e) {
				Debug.Log (e.InnerException.GetType ().Name + ": " + e.InnerException.Message);
			}
		}
	}

	class Coroutine {
		internal static List<Coroutine> running = new List<Coroutine> ();
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		int frame;
		float until;

		/// <summary>Runs to the next yield; false once the routine has ended.</summary>
		internal bool Step () {
			frame = Time.frameCount;
			if (!routine.MoveNext ()) {
				return false;
			}
			WaitForSeconds wait = routine.Current as WaitForSeconds;
			until = wait == null ? 0 : Time.time + wait.seconds;
			return true;
		}

		internal bool ready { get { return Time.frameCount > frame && Time.time >= until; } }
	}

	/// <summary>Waits in scaled game time, so it stalls while timeScale is 0.</summary>
	public class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds (float seconds) {
			this.seconds = seconds;
		}
	}

	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute {
		/// <summary>
		/// The type is ignored: Unity adds the required component when the script is added, and
		/// this adds nothing.
		/// </summary>
		public RequireComponent (Type type) {
		}
	}
}
