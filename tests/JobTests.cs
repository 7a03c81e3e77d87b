// One short test for each job of the game, through the scripts in the example's levels, then the
// rules those jobs rest on. The engine and the scripts keep static state, so tests run one at a time.
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Serializable, so BinaryFormatter can write it, but under a type name the game's save binder
/// refuses; one test writes it as gameInfo.dat.
/// </summary>
[Serializable]
class notPrefsData {
	public int hi_score = 99;
}

public class JobTests {
	readonly StringWriter log = new StringWriter ();
	/// <summary>
	/// Taken once from the wall clock: night runs from 19:00 up to 5:00, and the sky tests expect
	/// the night object exactly then and the evening object otherwise.
	/// </summary>
	static readonly int hour = DateTime.Now.TimeOfDay.Hours;
	static readonly bool night = hour >= 19 || hour < 5;

	/// <summary>
	/// xUnit makes a new instance for each test, so this runs before every one: the engine and the
	/// scripts' static fields return to their start values, each test gets an empty temporary save
	/// folder, and the console, where Debug.Log writes, is captured in log so tests can assert on
	/// it.
	/// </summary>
	public JobTests () {
		Host.Reset ();
		variableScript.variables = null;
		variableScript.hi_score = 0;
		variableScript.isMuted = variableScript.musicIsMuted = variableScript.nightTime = false;
		variableScript.DayNight = true;
		CameraFollow.moved = true;
		NewBasket.created = false;
		NewBasket.animatorSpeed = 1;
		Application.persistentDataPath = Directory.CreateTempSubdirectory ().FullName;
		Levels.Register ();
		Console.SetOut (log);
	}

	/// <summary>
	/// Calls Host.Frame directly, so unlike the example's Run, a load gets no extra frames; a count
	/// here includes the frame that loads.
	/// </summary>
	static void Frames (int n) {
		for (int i = 0; i < n; i++) {
			Host.Frame ();
		}
	}

	/// <summary>
	/// Frame one loads the menu at its end and frame two runs Start; Single fails if the menu
	/// script is found twice.
	/// </summary>
	static resizeEverything Menu () {
		Application.LoadLevel (0);
		Frames (2);
		return Object.FindObjectsOfType<resizeEverything> ().Single ();
	}

	/// <summary>The game, started from the menu, with the egg landed on tokri-1.</summary>
	static Movement Game () {
		// The load takes the first frame, and the rest let the egg drop from y 3 onto tokri-1, so
		// tests begin with it grounded.
		Menu ().StartGame ();
		Frames (32);
		return Object.FindObjectsOfType<Movement> ().Single ();
	}

	static GameObject Find (string name) {
		return GameObject.Find (name);
	}

	static string Text (string name) {
		return Find (name).GetComponent<Text> ().text;
	}

	static Vector3 Position (string name) {
		return Find (name).transform.position;
	}

	/// <summary>Pushes the egg off its basket and waits for the fall and the respawn.</summary>
	static void Fall () {
		// Five units sideways takes the egg off the 2-wide basket, so Move finds no solid below
		// it; the 60 frames cover the fall and the respawn.
		Find ("anda").transform.position += new Vector3 (5, 0, 0);
		Frames (60);
	}

	string SaveFile { get { return Application.persistentDataPath + "/gameInfo.dat"; } }

	[Fact]
	public void SavedStateComesBackOnTheNextStart () {
		// Changing the statics writes nothing; the save file appears only when the game quits.
		Menu ();
		variableScript.hi_score = 7;
		variableScript.isMuted = variableScript.musicIsMuted = true;
		variableScript.DayNight = false;
		Frames (2);
		Assert.False (File.Exists (SaveFile));
		Application.Quit ();
		Frames (2);
		Assert.True (Host.quit);

		// Resets as the constructor does but keeps persistentDataPath, so the next menu load reads
		// the file written at quit.
		Host.Reset ();
		variableScript.variables = null;
		variableScript.hi_score = 0;
		variableScript.isMuted = variableScript.musicIsMuted = false;
		variableScript.DayNight = true;
		Menu ();
		Assert.Equal (7, variableScript.hi_score);
		Assert.True (variableScript.isMuted && variableScript.musicIsMuted && !variableScript.DayNight);
	}

	[Fact]
	public void TheBinderRefusesAFileNamingAnotherType () {
		// The loader must refuse this file: the score stays 0, the error is logged, and the menu
		// still exits normally.
		using (FileStream file = File.Create (SaveFile)) {
			new BinaryFormatter ().Serialize (file, new notPrefsData ());
		}
		resizeEverything menu = Menu ();
		Assert.Equal (0, variableScript.hi_score);
		Assert.Contains ("SerializationException: Unexpected type in save data: notPrefsData", log.ToString ());
		menu.Exit ();
		Frames (2);
		Assert.True (Host.quit);
	}

	[Fact]
	public void TheStateObjectSurvivesLoadsAndASecondCopyDestroysItself () {
		Menu ();
		// Menu() loads the menu again, and the state object made by that load must remove itself,
		// leaving the first instance as the only one.
		variableScript first = variableScript.variables;
		Menu ().StartGame ();
		Frames (2);
		Assert.Same (first, Object.FindObjectsOfType<variableScript> ().Single ());
	}

	[Fact]
	public void MenuScreenScalesAndShowsTheSavedState () {
		// Set before the load so the scripts read them: 600 by 800 gives a field of view of 45 and
		// a font size of 36, and timeScale 0 checks that the menu sets it back to 1.
		Screen.width = 600;
		Screen.height = 800;
		variableScript.hi_score = 5;
		Time.timeScale = 0;
		Menu ();
		Assert.Equal (45, Find ("Main Camera").GetComponent<Camera> ().fieldOfView, 3);
		Assert.Equal (36, Find ("hiscr_val").GetComponent<Text> ().fontSize);
		Assert.Equal ("High Score : 5", Text ("hiscr_val"));
		Assert.Null (Find ("infoScreen"));
		Assert.Null (Find ("setScreen"));
		Assert.True (Find ("bgaudio").audio.isPlaying);
		Assert.Equal (night, Find ("night") != null);
		Assert.Equal (!night, Find ("evening") != null);
		Assert.Equal (1, Time.timeScale);
	}

	[Fact]
	public void SavedMutesShowOnTheTogglesAndNoSkyWithoutDayNight () {
		variableScript.isMuted = variableScript.musicIsMuted = true;
		variableScript.DayNight = false;
		Menu ();
		Assert.True (AudioListener.pause);
		Assert.False (Find ("muteButton").GetComponent<Toggle> ().isOn || Find ("muteMusic").GetComponent<Toggle> ().isOn);
		Assert.False (Find ("DayNightButton").GetComponent<Toggle> ().isOn);
		Assert.False (Find ("bgaudio").audio.isPlaying);
		Assert.Null (Find ("evening") ?? Find ("night"));
	}

	[Fact]
	public void StartGameLoadsTheGame () {
		Menu ().StartGame ();
		Frames (1);
		Assert.Equal (1, Application.loadedLevel);
		Assert.NotNull (Find ("anda"));
	}

	[Fact]
	public void MuteTurnsAllSoundOffAndBackOn () {
		resizeEverything menu = Menu ();
		// Mute pauses and silences the listener and locks the music toggle; a second call undoes
		// all three.
		menu.Mute ();
		Assert.True (AudioListener.pause && variableScript.isMuted);
		Assert.Equal (0, AudioListener.volume);
		Assert.False (menu.muteButton.isOn || menu.muteMusic.interactable);
		menu.Mute ();
		Assert.False (AudioListener.pause || variableScript.isMuted);
		Assert.Equal (1, AudioListener.volume);
		Assert.True (menu.muteButton.isOn && menu.muteMusic.interactable);
	}

	[Fact]
	public void MuteMusicStopsAndStartsTheMusicButNotWhileMuted () {
		resizeEverything menu = Menu ();
		menu.MuteMusic ();
		Assert.False (menu.bgaudio.isPlaying || menu.muteMusic.isOn);
		menu.MuteMusic ();
		Assert.True (menu.bgaudio.isPlaying && menu.muteMusic.isOn);
		// While muted, MuteMusic changes nothing: the flag stays off and the music keeps playing.
		menu.Mute ();
		menu.MuteMusic ();
		Assert.False (variableScript.musicIsMuted);
		Assert.True (menu.bgaudio.isPlaying);
	}

	[Fact]
	public void DayNightModeFlipsAndReloadsTheMenu () {
		// Each call reloads the menu, so two frames pass before the sky is checked.
		Menu ().DayNightMode ();
		Frames (2);
		Assert.False (variableScript.DayNight);
		Assert.Null (Find ("evening") ?? Find ("night"));
		Assert.False (Find ("DayNightButton").GetComponent<Toggle> ().isOn);
		Object.FindObjectsOfType<resizeEverything> ().Single ().DayNightMode ();
		Frames (2);
		Assert.NotNull (Find ("evening") ?? Find ("night"));
	}

	[Fact]
	public void InfoAndSettingsPanelsShowAndHide () {
		resizeEverything menu = Menu ();
		menu.ShowInfo ();
		menu.ShowSet ();
		Assert.NotNull (Find ("info"));
		Assert.NotNull (Find ("settings"));
		menu.HideInfo ();
		menu.HideSet ();
		Assert.Null (Find ("infoScreen") ?? Find ("setScreen"));
	}

	[Fact]
	public void ExitSavesThenQuitsAfterTheFirstQuitIsCancelled () {
		variableScript.hi_score = 3;
		Menu ().Exit ();
		// The save is written at once; the first frame's quit is cancelled and the second one goes
		// through.
		Assert.True (File.Exists (SaveFile));
		Frames (1);
		Assert.False (Host.quit);
		Frames (1);
		Assert.True (Host.quit);
		Assert.True (variableScript.allowQuit);
	}

	[Fact]
	public void LevelStartPlacesTheEggAboveTheFirstBaskets () {
		Screen.width = 600;
		Screen.height = 800;
		// Two frames load the game and run Start before the egg moves, so tokri-2 should sit one
		// jump, 8 up and 3 forward, from tokri-1.
		Menu ().StartGame ();
		Frames (2);
		float x = Position ("tokri-1").x;
		Assert.Equal (x, Position ("anda").x);
		Assert.Equal (new Vector3 (x, 8, 3).ToString (), Position ("tokri-2").ToString ());
		Assert.Same (Find ("tokri-4"), variableScript.newbasket);
		Assert.Equal ("1", Find ("tokri-3").transform.FindChild ("tokri").GetComponent<Animator> ().state);
		Assert.Equal ("2", Find ("tokri-4").transform.FindChild ("tokri").GetComponent<Animator> ().state);
		Assert.Equal (45, Find ("Main Camera").GetComponent<Camera> ().fieldOfView, 3);
		Assert.Equal (48, Find ("scr_val").GetComponent<Text> ().fontSize);
		Assert.Equal (night, Find ("night") != null);
		Assert.True (Find ("bgaudio").audio.isPlaying);
		Assert.Equal (1.5f, Time.timeScale);
		Assert.Null (Find ("endCanvas"));
		Assert.NotNull (Find ("pause"));
	}

	[Fact]
	public void LandingsScoreAndTheHighScoreFollows () {
		Movement egg = Game ();
		Assert.Equal ("0", Text ("scr_val"));
		// Sixty frames carry the jump into the next basket, which scores 1, and that also becomes
		// the high score.
		egg.Jump ();
		Frames (60);
		Assert.Equal ("1", Text ("scr_val"));
		Assert.Equal ("1", Text ("hiscr_val"));
		Assert.Equal (1, variableScript.hi_score);
	}

	[Fact]
	public void EnteringABasketSpawnsOneBasket () {
		Menu ().StartGame ();
		Frames (2);
		Vector3 newest = Position ("tokri-4");
		// Within these 30 frames the egg lands in tokri-1, which spawns one basket: five now carry
		// the tag, and the new one sits 8 above and 3 ahead of tokri-4 and animates at 1.01
		// instead of the prefab's 1.
		Frames (30);
		Assert.Equal (5, GameObject.FindGameObjectsWithTag ("tokri-parent").Length);
		Vector3 spawned = variableScript.newbasket.transform.position;
		Assert.Equal (newest.y + 8, spawned.y);
		Assert.Equal (newest.z + 3, spawned.z);
		Assert.Equal (1.01f, variableScript.newbasket.transform.FindChild ("tokri").GetComponent<Animator> ().speed);
	}

	[Fact]
	public void AJumpOnlyFromABasketWithTheCameraSettled () {
		Movement egg = Game ();
		Vector3 start = Position ("anda");
		// While the camera is still moving, the jump is refused.
		CameraFollow.moved = false;
		egg.Jump ();
		Frames (1);
		Assert.Equal (start.y, Position ("anda").y, 3);
		CameraFollow.moved = true;
		egg.Jump ();
		Frames (1);
		Assert.True (Position ("anda").y > start.y && Position ("anda").z > start.z);
		Assert.True (egg.audio.isPlaying && egg.GetComponent<TrailRenderer> ().enabled);
		Assert.Equal ("rotation", egg.GetComponent<Animator> ().state);
		// One frame after a jump the egg is still in the air, so this Jump must not play anything,
		// and the planted "Null" state shows whether it did.
		egg.GetComponent<Animator> ().Play ("Null");
		egg.Jump ();
		Assert.Equal ("Null", egg.GetComponent<Animator> ().state);
	}

	[Fact]
	public void AGroundedEggDriftsToItsBasket () {
		Game ();
		Vector3 basket = Position ("tokri-1");
		Find ("anda").transform.position += new Vector3 (0.5f, 0, 0);
		Frames (1);
		// Worked: deltaTime is 1/30 × 1.5 = 0.05, so one frame pulls the egg 0.125 back, from 0.5
		// to 0.375 right of the basket.
		Assert.Equal (basket.x + 0.5f - 2.5f * Time.deltaTime, Position ("anda").x, 3);
	}

	[Fact]
	public void TheCameraStepsUpAfterTheEgg () {
		Game ().Jump ();
		// Twenty frames in, the camera is still moving; sixty frames in, it rests 16 up and 6
		// forward of its start at (0, 0, -10).
		Frames (20);
		Assert.False (CameraFollow.moved);
		Frames (40);
		Assert.Equal ("(0.0, 16.0, -4.0)", Position ("Main Camera").ToString ());
	}

	[Fact]
	public void CameraThresholdsAndTheCleanUpBelow () {
		Game ();
		// Baskets more than 32 down are removed on the next frame: the one at -32.1 goes and the
		// one at -31.9 stays.
		Find ("tokri-3").transform.position = new Vector3 (0, -32.1f, 0);
		Find ("tokri-4").transform.position = new Vector3 (0, -31.9f, 0);
		Frames (1);
		Assert.Null (Find ("tokri-3"));
		Assert.NotNull (Find ("tokri-4"));
		Transform camera = Find ("Main Camera").transform;
		float egg = Position ("anda").y, target = 0;
		// The camera steps when it is more than 8 below the egg or more than 13.1 above it. target
		// is an absolute height that each step moves 16 from the last goal, not from where the
		// loop put the camera: -8.1 gives 16, then 13.2 gives 0 again.
		foreach (float above in new[] { -7.9f, -8.1f, 13.2f, 13.0f }) {
			camera.position = new Vector3 (camera.position.x, egg + above, camera.position.z);
			Frames (1);
			bool step = above < -8 || above > 13.1f;
			Assert.Equal (!step, CameraFollow.moved);
			if (step) {
				target += above < 0 ? 16 : -16;
				while (!CameraFollow.moved) {
					Frames (1);
				}
				Assert.InRange (camera.position.y, target - 0.5f, target + 0.5f);
			}
		}
	}

	[Fact]
	public void AFallCostsALifeAndTheEggComesBack () {
		Game ();
		int baskets = GameObject.FindGameObjectsWithTag ("tokri-parent").Length;
		Fall ();
		// Twelve lives, one image each, so a fall leaves eleven; the egg comes back visible, 1
		// above tokri-1, with the score reset and no basket added.
		Assert.Equal (11, Object.FindObjectsOfType<Image> ().Length);
		Assert.True (Find ("crack").audio.isPlaying);
		Assert.True (Find ("anda").GetComponent<Renderer> ().enabled);
		Assert.Equal ((Position ("tokri-1") + new Vector3 (0, 1, 0)).ToString (), Position ("anda").ToString ());
		Assert.Equal ("0", Text ("scr_val"));
		Assert.Equal (baskets, GameObject.FindGameObjectsWithTag ("tokri-parent").Length);
	}

	[Fact]
	public void TheLastLifeEndsTheGame () {
		Game ();
		// The twelfth fall ends the game and shows the interstitial; losing focus afterwards must
		// not replace the end screen with the pause screen.
		for (int i = 0; i < 12; i++) {
			Fall ();
		}
		Assert.Empty (Object.FindObjectsOfType<Image> ());
		Assert.True (AudioListener.pause);
		Assert.Contains ("a blank test interstitial is shown", log.ToString ());
		Host.Send ("OnApplicationFocus", false);
		Assert.NotNull (Find ("try-again"));
		Assert.Null (Find ("resume") ?? Find ("pause"));
		Assert.Equal (0, Time.timeScale);
	}

	[Fact]
	public void PauseAndResume () {
		Movement egg = Game ();
		// Three ways to pause: the button, Escape in the next frame, and loss of focus; each must
		// show resume and stop time, and resume must undo both.
		foreach (Action pause in new Action[] { egg.pause, () => Host.Press (KeyCode.Escape), () => Host.Send ("OnApplicationFocus", false) }) {
			pause ();
			Frames (1);
			Assert.NotNull (Find ("resume"));
			Assert.Null (Find ("try-again") ?? Find ("pause"));
			Assert.True (AudioListener.pause);
			Assert.Equal (0, Time.timeScale);
			egg.resume ();
			Assert.Null (Find ("endCanvas"));
			Assert.NotNull (Find ("pause"));
			Assert.False (AudioListener.pause);
			Assert.Equal (1.5f, Time.timeScale);
		}
		// When muted, resume leaves the listener paused.
		variableScript.isMuted = true;
		AudioListener.pause = true;
		egg.pause ();
		egg.resume ();
		Assert.True (AudioListener.pause);
	}

	[Fact]
	public void RetryAndExitToMainRestoreSound () {
		Movement egg = Game ();
		egg.pause ();
		// Retry turns sound back on at once and reloads the game, so a new Movement replaces this
		// one.
		egg.Retry ();
		Assert.False (AudioListener.pause);
		Frames (2);
		Assert.NotSame (egg, Object.FindObjectsOfType<Movement> ().Single ());
		Object.FindObjectsOfType<Movement> ().Single ().ExitToMain ();
		Frames (2);
		Assert.Equal (0, Application.loadedLevel);
	}

	[Fact]
	public void ExitSavesThenQuits () {
		Game ().Exit ();
		Assert.True (File.Exists (SaveFile));
		Frames (2);
		Assert.True (Host.quit);
	}

	[Fact]
	public void CloudsAdvanceInUnscaledTimeExceptAtNight () {
		Movement egg = Game ();
		// While paused, game time stands still, but 30 frames are one second of unscaled time; the
		// clouds advance by that second only by day.
		float before = egg.clouds.time;
		egg.pause ();
		Frames (30);
		Assert.Equal (night ? 0 : 1, egg.clouds.time - before, 3);
	}

	[Fact]
	public void TheBannerIsRequestedAtTheBottom () {
		Game ();
		// The ids and their order must match what bannerAd adds to its request.
		Assert.Contains ("banner YOUR_AD_UNIT_ID SmartBanner at Bottom requested, test devices SIMULATOR, 42036671c69ac000, 06aa83e0003c25e9, 0123456789ABCDEF, 037c61c9422101d7", log.ToString ());
	}

	[Fact]
	public void TheInterstitialIsRequestedAtLevelStart () {
		Game ();
		Assert.Contains ("interstitial YOUR_AD_UNIT_ID requested, test devices SIMULATOR, YOUR_TEST_DEVICE_ID_1", log.ToString ());
	}

	/// <summary>Each random state after each previous state: x by the table, 8 up, 3 forward, 0.01 faster (reversed after 2, 2 and 3, 3), one per entry.</summary>
	[Fact]
	public void NewBasketPlacementForEveryStateAndPreviousState () {
		// Drives the spawner by hand: an exit, then two entries, of which only the first may
		// spawn. p is the newest basket before, n is the one it spawns, and the tables are indexed
		// [state, previous].
		Game ();
		GameObject spawner = Find ("tokri-3");
		bool[,] seen = new bool[4, 4];
		bool[,] aroundPrevious = { { true, false, true, true }, { false, false, false, false }, { true, false, false, true }, { true, false, true, true } };
		float[,] half = { { 0, 6, 1.5f, 1 }, { 0, 0, 0, 0 }, { 1.5f, 3, 3, 2.5f }, { 1, 0, 2.5f, 2 } };
		float[] limit = { 99, 99, 3, 5 };
		int previous = 0;
		for (int i = 0; i < 400; i++) {
			spawner.SendMessage ("OnTriggerExit");
			Vector3 p = variableScript.newbasket.transform.position;
			spawner.SendMessage ("OnTriggerEnter");
			spawner.SendMessage ("OnTriggerEnter");
			Animator animator = variableScript.newbasket.transform.FindChild ("tokri").GetComponent<Animator> ();
			int state = int.Parse (animator.state);
			Vector3 n = variableScript.newbasket.transform.position;
			// The x range is centred on p.x where aroundPrevious says so, else on 0, with
			// half-width half[state, previous], and only one end is clamped to ±limit. Example:
			// state 2 after state 3 with p.x 2 gives 2 ± 2.5, so -0.5 to 4.5, clamped to -0.5 to
			// 3.
			float centre = aroundPrevious[state, previous] ? p.x : 0, min = centre - half[state, previous], max = centre + half[state, previous];
			if (min < -limit[state]) {
				min = -limit[state];
			} else if (max > limit[state]) {
				max = limit[state];
			}
			// Min and Max also cover a range that the clamping turned around.
			Assert.InRange (n.x, Math.Min (min, max) - 1e-4f, Math.Max (min, max) + 1e-4f);
			Assert.Equal (p.y + 8, n.y, 3);
			Assert.Equal (p.z + 3, n.z, 3);
			// Speed grows by 0.01 per spawn, starting from the 1.01 of the spawn in Game(), so the
			// first spawn here is 1.02; it is negative when a state of 2 or 3 repeats.
			Assert.Equal ((state >= 2 && state == previous ? -1 : 1) * (1.01f + 0.01f * (i + 1)), animator.speed, 3);
			seen[state, previous] = true;
			previous = state;
		}
		// Four starting baskets, plus the one spawned during Game(), plus the 400 here; every pair
		// of state and previous must have come up.
		Assert.Equal (4 + 400, GameObject.FindGameObjectsWithTag ("tokri-parent").Length - 1);
		Assert.DoesNotContain (false, seen.Cast<bool> ());
	}
}
