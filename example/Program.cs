// Plays the host's part that Unity plays for the scripts: the objects of both levels, made in code
// (blank objects, no art), the frames, and one typed command a line.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Builds each level's objects in code and fills in the scripts' public fields, which a Unity scene
/// file would otherwise set.
/// </summary>
public static class Levels {
	public static void Register () {
		// Scripts read this portrait size to scale the camera and text; tests set other sizes
		// before a load.
		Screen.width = 720;
		Screen.height = 1280;
		// The index given to Application.LoadLevel picks the builder, and Host.Frame runs it at
		// the end of the frame that saw the call.
		Host.levels[0] = Menu;
		Host.levels[1] = Game;
	}

	/// <summary>
	/// A new object starts at the origin, so parenting it keeps it at world zero; its local offset
	/// becomes minus the parent's position.
	/// </summary>
	static GameObject Make (string name, GameObject parent = null) {
		GameObject g = new GameObject (name);
		if (parent != null) {
			g.transform.parent = parent.transform;
		}
		return g;
	}

	static Text Label (string name, GameObject parent, int fontSize) {
		Text t = Make (name, parent).AddComponent<Text> ();
		t.fontSize = fontSize;
		return t;
	}

	static void Box (GameObject g, Vector3 center, Vector3 size, bool isTrigger) {
		BoxCollider box = g.AddComponent<BoxCollider> ();
		box.center = center;
		box.size = size;
		box.isTrigger = isTrigger;
	}

	/// <summary>
	/// Returns a tagged camera and gives the sky two children, evening and night, which the scripts
	/// reach through FindChild and show or hide.
	/// </summary>
	static GameObject Camera (GameObject sky) {
		GameObject camera = Make ("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<UnityEngine.Camera> ();
		Make ("evening", sky);
		Make ("night", sky);
		return camera;
	}

	/// <summary>Level 0, the menu.</summary>
	public static void Menu () {
		// The menu makes the state object; the tests expect it to outlive the load into the game,
		// and a copy made by a later menu load to remove itself.
		Make ("variables").AddComponent<variableScript> ();
		GameObject sky = Make ("sky"), canvas = Make ("Canvas");
		resizeEverything menu = Camera (sky).AddComponent<resizeEverything> ();
		menu.evening = sky.transform.FindChild ("evening").gameObject;
		menu.night = sky.transform.FindChild ("night").gameObject;
		menu.muteButton = Make ("muteButton", canvas).AddComponent<Toggle> ();
		menu.DayNightButton = Make ("DayNightButton", canvas).AddComponent<Toggle> ();
		menu.muteMusic = Make ("muteMusic", canvas).AddComponent<Toggle> ();
		menu.hiscr_val = Label ("hiscr_val", canvas, 12);
		menu.infoScreen = Make ("infoScreen", canvas);
		// The info and settings labels sit under their panels, so GameObject.Find sees them only
		// while the panel is active.
		Label ("info", menu.infoScreen, 8);
		menu.setScreen = Make ("setScreen", canvas);
		Label ("settings", menu.setScreen, 10);
		menu.bgaudio = Make ("bgaudio").AddComponent<AudioSource> ();
	}

	/// <summary>Level 1, the game: baskets 2 wide, a jump lands 8 up and 3 forward.</summary>
	public static void Game () {
		GameObject basket = Make ("basket"), tokri = Make ("tokri", basket);
		basket.tag = "tokri-parent";
		// The clones copy this field as it is, so each clone's NewBasket still refers to this
		// prefab, not to its own object.
		basket.AddComponent<NewBasket> ().basket = basket;
		// A trigger box from 0.5 to 1.5 above the object, 2 wide and 2 deep.
		Box (basket, new Vector3 (0, 1, 0), new Vector3 (2, 1, 2), true);
		tokri.AddComponent<Animator> ();
		// The child gets the same trigger and a solid box from 0.5 below to 0.5 above it; the egg,
		// a box 1 high, lands on that top and rests with its centre 1 above the basket.
		Box (tokri, new Vector3 (0, 1, 0), new Vector3 (2, 1, 2), true);
		Box (tokri, Vector3.zero, new Vector3 (2, 1, 2), false);
		// Once out of the level, the prefab and its child get no messages and are not found, but
		// Instantiate still clones them.
		Host.Prefab (basket);
		// Four clones at the origin, except tokri-3 at (0, 16, 6); the new name replaces the
		// "(Clone)" suffix that Instantiate adds.
		for (int i = 1; i <= 4; i++) {
			Object.Instantiate (basket, new Vector3 (0, i == 3 ? 16 : 0, i == 3 ? 6 : 0), Quaternion.identity).name = "tokri-" + i;
		}

		GameObject sky = Make ("sky"), camera = Camera (sky), canvas = Make ("Canvas");
		camera.transform.position = new Vector3 (0, 0, -10);
		// A trigger 400 by 400 and 16 high, from 12 to 28 below the camera; only character
		// controllers are tested against triggers, so it reacts to the egg and not to baskets.
		Box (camera, new Vector3 (0, -20, 10), new Vector3 (400, 16, 400), true);
		CameraFollow follow = camera.AddComponent<CameraFollow> ();
		follow.evening = sky.transform.FindChild ("evening").gameObject;
		follow.night = sky.transform.FindChild ("night").gameObject;
		camera.AddComponent<bannerAd> ();

		GameObject anda = Make ("anda");
		anda.transform.position = new Vector3 (0, 3, 0);
		anda.AddComponent<CharacterController> ();
		anda.AddComponent<Animator> ();
		anda.AddComponent<Renderer> ();
		anda.AddComponent<TrailRenderer> ();
		anda.AddComponent<AudioSource> ();
		Movement egg = anda.AddComponent<Movement> ();
		egg.scr_val = Label ("scr_val", canvas, 16);
		egg.hiscr_val = Label ("hiscr_val", canvas, 10);
		// Twelve images, one per life; each fall removes one, and Screenshot prints how many are
		// left.
		egg.eggs = Enumerable.Range (0, 12).Select (i => Make ("egg" + i, canvas).AddComponent<Image> ()).ToArray ();
		egg.crackSound = Make ("crack").AddComponent<AudioSource> ();
		Make ("bgaudio").AddComponent<AudioSource> ();
		Make ("pause", canvas);
		egg.endCanvas = Make ("endCanvas").AddComponent<Canvas> ();
		Make ("resume", egg.endCanvas.gameObject);
		Make ("try-again", egg.endCanvas.gameObject);
		egg.clouds = Make ("clouds").AddComponent<ParticleSystem> ();
	}
}

public static class Program {
	/// <summary>
	/// Objects that the scripts show and hide; Screenshot names those that are active.
	/// </summary>
	static string[] shown = { "infoScreen", "setScreen", "pause", "endCanvas", "resume", "try-again", "evening", "night" };

	public static void Main (string[] args) {
		// The first argument names the save folder, which is created if needed; without an
		// argument the working directory is used.
		Application.persistentDataPath = Directory.CreateDirectory (args.Length > 0 ? args[0] : ".").FullName;
		Levels.Register ();
		// The load happens at the end of the first frame that Run(1) drives, and Run then adds the
		// frame that runs Start.
		Application.LoadLevel (0);
		Run (1);
		string line;
		while (!Host.quit && (line = Console.ReadLine ()) != null) {
			// One command per line, and frames stays 1 unless "wait N" sets it; "wait 0" or a
			// negative count prints the screen without running a frame.
			string[] words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
			int frames = 1;
			if (words.Length == 0) {
				continue;
			} else if (words[0] == "wait" && words.Length == 2 && int.TryParse (words[1], out frames)) {
			} else if (words[0] == "escape") {
				Host.Press (KeyCode.Escape);
			} else if (words[0] == "focus") {
				Host.Send ("OnApplicationFocus", false);
			} else if (words[0] == "quit") {
				Application.Quit ();
			} else if (!Call (words[0])) {
				Console.WriteLine ("unknown command: " + line);
				continue;
			}
			// Each accepted command, quit included, is followed by its frames; Application.Quit
			// only sets a flag that the next frame acts on.
			Run (frames);
		}
		// At the end of input, quits and keeps running frames until a frame's OnApplicationQuit is
		// not cancelled.
		if (!Host.quit) {
			Application.Quit ();
			Run (int.MaxValue);
		}
	}

	/// <summary>Runs the frames, and one more after a level load so that its Start has run, then shows the screen.</summary>
	static void Run (int frames) {
		// Host.Frame returns true when it loaded a level, so the inner loop repeats until a frame
		// has no load; each load therefore adds frames beyond the count.
		for (int i = 0; i < frames && !Host.quit; i++) {
			while (Host.Frame () && !Host.quit) {
			}
		}
		Console.WriteLine (Host.quit ? "quit" : Screenshot ());
	}

	/// <summary>A public method of a script in the level, as a button calls it.</summary>
	static bool Call (string name) {
		// Active scripts are searched in the order their objects were made; the first one that
		// declares a public parameterless instance method of that name runs it. Inherited methods
		// do not match.
		foreach (MonoBehaviour script in Object.FindObjectsOfType<MonoBehaviour> ()) {
			MethodInfo method = script.GetType ().GetMethod (name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
			if (method != null && method.GetParameters ().Length == 0) {
				method.Invoke (script, null);
				return true;
			}
		}
		return false;
	}

	static string Screenshot () {
		string s = "level " + Application.loadedLevel;
		foreach (Text t in Object.FindObjectsOfType<Text> ()) {
			s += " | " + t.name + " \"" + t.text + "\" " + t.fontSize + "pt";
		}
		foreach (Toggle t in Object.FindObjectsOfType<Toggle> ()) {
			s += " | " + t.name + (t.isOn ? " on" : " off") + (t.interactable ? "" : " locked");
		}
		s += string.Concat (shown.Where (n => GameObject.Find (n) != null).Select (n => " | " + n));
		// Both levels make a "bgaudio" object, and this line needs one.
		s += " | sound " + (AudioListener.pause ? "paused" : "on") + (GameObject.Find ("bgaudio").audio.isPlaying ? ", music playing" : ", no music");
		GameObject anda = GameObject.Find ("anda");
		if (anda != null) {
			// Only the game level has the egg; Vector3.ToString prints one decimal, as in (0.0,
			// 3.0, 0.0).
			s += " | eggs " + Object.FindObjectsOfType<Image> ().Length + " | egg " + anda.transform.position + " | camera " + GameObject.Find ("Main Camera").transform.position;
		}
		return s;
	}
}
