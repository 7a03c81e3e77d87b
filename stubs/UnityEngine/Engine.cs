// Stand-in for Unity, not Unity's code: time, input, screen, application, maths, the egg's physics,
// sound, animation and UI, only as far as the scripts in src/ call them. Nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	/// <summary>One frame is 1/30 s of real time.</summary>
	public static class Time {
		public static float timeScale = 1;
		internal static float time;
		internal static int frameCount;
		public static float unscaledDeltaTime { get { return 1 / 30f; } }
		public static float deltaTime { get { return unscaledDeltaTime * timeScale; } }
	}

	public enum KeyCode { None, Escape }

	public static class Input {
		internal static KeyCode down, next;

		public static bool GetKeyDown (KeyCode key) {
			return key == down;
		}
	}

	public static class Screen {
		public static int width, height, sleepTimeout;
	}

	public static class SleepTimeout {
		public const int NeverSleep = -1;
	}

	public static class Application {
		public static string persistentDataPath = ".";
		public static int targetFrameRate;
		public static bool runInBackground;
		internal static int nextLevel = -1;
		internal static bool quitting, cancelled;
		public static int loadedLevel { get; internal set; }

		/// <summary>The load happens at the end of the frame.</summary>
		public static void LoadLevel (int index) {
			nextLevel = index;
		}

		public static void Quit () {
			quitting = true;
		}

		public static void CancelQuit () {
			cancelled = true;
		}
	}

	/// <summary>The stand-in keeps no prefs.</summary>
	public static class PlayerPrefs {
		public static void DeleteAll () {
		}
	}

	public static class Debug {
		public static void Log (object message) {
			Console.WriteLine (message);
		}
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3 (0, 0, 0); } }
		public static Vector3 up { get { return new Vector3 (0, 1, 0); } }
		public static Vector3 forward { get { return new Vector3 (0, 0, 1); } }

		public static Vector3 operator + (Vector3 a, Vector3 b) {
			return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator - (Vector3 a, Vector3 b) {
			return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator * (Vector3 a, float d) {
			return new Vector3 (a.x * d, a.y * d, a.z * d);
		}

		public static Vector3 MoveTowards (Vector3 current, Vector3 target, float maxDistanceDelta) {
			Vector3 d = target - current;
			float length = (float)Math.Sqrt (d.x * d.x + d.y * d.y + d.z * d.z);
			return length <= maxDistanceDelta ? target : current + d * (maxDistanceDelta / length);
		}

		/// <summary>A critically damped spring, x(t) = (x0 + (v0 + w x0) t) e^(-w t) with w = 2 / smoothTime, over one deltaTime.</summary>
		public static Vector3 SmoothDamp (Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime) {
			float w = 2 / smoothTime, t = Time.deltaTime, e = (float)Math.Exp (-w * t);
			Vector3 x0 = current - target, k = currentVelocity + x0 * w;
			currentVelocity = (currentVelocity - k * (w * t)) * e;
			return target + (x0 + k * t) * e;
		}

		public override string ToString () {
			return string.Format ("({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}
	}

	public struct Quaternion {
		public static Quaternion identity { get { return new Quaternion (); } }
	}

	public static class Mathf {
		public static float Round (float f) {
			return (float)Math.Round (f);
		}

		public static float Abs (float f) {
			return Math.Abs (f);
		}
	}

	public static class Random {
		static System.Random random = new System.Random ();

		/// <summary>Between min and max, both included.</summary>
		public static float Range (float min, float max) {
			return min + (max - min) * (float)(random.Next () / (double)(int.MaxValue - 1));
		}

		/// <summary>From min up to max, max excluded.</summary>
		public static int Range (int min, int max) {
			return random.Next (min, max);
		}
	}

	/// <summary>Just enough for the egg: boxes, landing on solids, trigger messages.</summary>
	public static class Physics {
		public static Vector3 gravity = new Vector3 (0, -9.81f, 0);
		internal static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)> ();

		/// <summary>Once a frame: each controller against every trigger of the active objects.</summary>
		internal static void Triggers () {
			Collider[] all = Object.FindObjectsOfType<Collider> ();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)> ();
			foreach (CharacterController c in all.OfType<CharacterController> ()) {
				foreach (Collider t in all.Where (t => t.isTrigger && t.gameObject != c.gameObject && c.Overlaps (t, true))) {
					now.Add ((c, t));
				}
			}
			foreach ((Collider c, Collider t) in now.Except (touching).ToList ()) {
				c.gameObject.SendMessage ("OnTriggerEnter", t);
				t.gameObject.SendMessage ("OnTriggerEnter", c);
			}
			foreach ((Collider c, Collider t) in touching.Except (now).ToList ()) {
				c.gameObject.SendMessage ("OnTriggerExit", t);
				t.gameObject.SendMessage ("OnTriggerExit", c);
			}
			touching = now;
		}
	}

	/// <summary>A box: center and size about its object's position.</summary>
	public class Collider : Component {
		public Vector3 center;
		public Vector3 size = new Vector3 (1, 1, 1);
		public bool isTrigger;
		internal Vector3 min { get { return transform.position + center - size * 0.5f; } }
		internal Vector3 max { get { return transform.position + center + size * 0.5f; } }

		internal bool Overlaps (Collider o, bool alsoInY) {
			Vector3 a = min, b = max, c = o.min, d = o.max;
			return a.x < d.x && b.x > c.x && a.z < d.z && b.z > c.z && (!alsoInY || (a.y < d.y && b.y > c.y));
		}
	}

	public class BoxCollider : Collider {
	}

	public class CharacterController : Collider {
		public bool isGrounded { get; private set; }

		/// <summary>A move down that crosses the top of a solid it overlaps in x and z stops there.</summary>
		public void Move (Vector3 motion) {
			transform.position += new Vector3 (motion.x, 0, motion.z);
			float bottom = min.y, top = float.MinValue;
			if (motion.y < 0) {
				foreach (Collider c in Object.FindObjectsOfType<Collider> ()) {
					if (c != this && !c.isTrigger && Overlaps (c, false) && bottom >= c.max.y - 0.01f && bottom + motion.y <= c.max.y) {
						top = Math.Max (top, c.max.y);
					}
				}
			}
			isGrounded = top > float.MinValue;
			transform.position += new Vector3 (0, isGrounded ? top - bottom : motion.y, 0);
		}
	}

	public class AudioSource : Component {
		public bool isPlaying { get; private set; }

		public void Play () {
			isPlaying = true;
		}

		public void Stop () {
			isPlaying = false;
		}
	}

	public static class AudioListener {
		public static bool pause;
		public static float volume = 1;
	}

	public class Camera : Component {
		public float fieldOfView = 60;
	}

	/// <summary>Remembers the state played and the speed; there are no clips.</summary>
	public class Animator : Component {
		public float speed = 1;
		public string state { get; private set; }

		public void Play (string stateName) {
			state = stateName;
		}
	}

	public class Renderer : Component {
		public bool enabled = true;
	}

	public class TrailRenderer : Renderer {
	}

	public class ParticleSystem : Component {
		public float time;

		public void Simulate (float t, bool withChildren, bool restart) {
			time = restart ? t : time + t;
		}
	}

	public class Canvas : Component {
	}
}

namespace UnityEngine.UI {
	public class Text : Component {
		public string text = "";
		public int fontSize = 14;
	}

	public class Toggle : Component {
		public bool isOn = true, interactable = true;
	}

	public class Image : Component {
	}
}
