// Stand-in for Unity, not Unity's code: the few driving calls with which the example and the tests
// play the host's part (levels, frames, keys, messages, quitting).
using System;
using System.Linq;

namespace UnityEngine {
	public static class Host {
		/// <summary>The builders that make each level's objects.</summary>
		public static Action[] levels = new Action[2];
		public static bool quit;
		internal static bool loading;

		/// <summary>A clean engine: no objects, time, sound and quitting as at start.</summary>
		public static void Reset () {
			GameObject.level.Clear ();
			Coroutine.running.Clear ();
			Physics.touching.Clear ();
			Time.timeScale = 1;
			Time.time = 0;
			Input.next = KeyCode.None;
			AudioListener.pause = false;
			AudioListener.volume = 1;
			Application.loadedLevel = 0;
			Application.nextLevel = -1;
			Application.quitting = quit = false;
		}

		/// <summary>Keeps the object and its children out of the level, as a prefab.</summary>
		public static void Prefab (GameObject prefab) {
			GameObject.level.RemoveAll (g => g.Within (p => p == prefab));
		}

		/// <summary>The key is down in the next frame.</summary>
		public static void Press (KeyCode key) {
			Input.next = key;
		}

		/// <summary>Sends the message to every script of the active objects.</summary>
		public static void Send (string message, object value) {
			foreach (GameObject g in GameObject.Active ()) {
				g.SendMessage (message, value);
			}
		}

		/// <summary>Start, Update, physics, coroutines, then the end of the frame; true when a level was loaded.</summary>
		public static bool Frame () {
			Time.frameCount++;
			Time.time += Time.deltaTime;
			Input.down = Input.next;
			Input.next = KeyCode.None;
			foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour> ().Where (b => b.awake && !b.started)) {
				b.started = true;
				b.Receive ("Start", null);
			}
			Send ("Update", null);
			Physics.Triggers ();
			foreach (Coroutine c in Coroutine.running.ToList ()) {
				if (!c.owner.gameObject.activeInHierarchy || (c.ready && !c.Step ())) {
					Coroutine.running.Remove (c);
				}
			}
			int next = Application.nextLevel;
			foreach (GameObject g in GameObject.level) {
				g.destroyed |= next >= 0 && !g.Within (p => p.kept);
			}
			GameObject.level.RemoveAll (g => g.Within (p => p.destroyed));
			if (next >= 0) {
				Application.nextLevel = -1;
				Application.loadedLevel = next;
				loading = true;
				levels[next] ();
				loading = false;
				GameObject.AwakeAll ();
			}
			if (Application.quitting) {
				Application.quitting = Application.cancelled = false;
				Send ("OnApplicationQuit", null);
				quit = !Application.cancelled;
			}
			return next >= 0;
		}
	}
}
