/*
 * Runs the menu scene. On wake it rescales the camera's field of view and every UI text to the
 * screen, and hides the info and settings panels. On start it applies the shared settings held as
 * statics on variableScript: the time-of-day backdrop, the mute toggles, music playback and the
 * high score. Its public methods flip those statics, load scene 1, reload this scene for
 * day/night, or write the settings to gameInfo.dat and quit.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;

public class resizeEverything : MonoBehaviour {

	Text[] texts;

	public Toggle muteButton, DayNightButton, muteMusic;
	float origAspect = 0.5625f;
	float origWidth = 200f;

	public Text hiscr_val;

	public GameObject infoScreen, setScreen;

	public AudioSource bgaudio;

	public GameObject evening, night;

	void Awake()
	{

		// Collected before infoScreen and setScreen are deactivated below, since FindObjectsOfType
		// skips inactive objects, so the panels' texts get scaled too.
		texts = FindObjectsOfType<Text> ();

		float width = Screen.width;
		float height = Screen.height;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		float aspect = width/height;
		// Multiplies FOV by reference aspect over current aspect: a 720x1280 screen (0.5625) keeps
		// it, and a 600x1200 screen (0.5) scales it by 1.125.
		this.camera.fieldOfView = origAspect/aspect*this.camera.fieldOfView;
		foreach(Text t in texts)
		{
			// Scales relative to a 200-pixel-wide reference: a size-14 text on a 400-pixel-wide
			// screen becomes 28.
			t.fontSize = (int)Mathf.Round(t.fontSize * width/origWidth);
		}
		infoScreen.SetActive (false);
		setScreen.SetActive (false);
	}

	void Start()
	{

		float hour = DateTime.Now.TimeOfDay.Hours;




		// Both backdrops start off so that at most the one chosen below shows.
		evening.SetActive (false);
		night.SetActive (false);





		if (variableScript.DayNight) {
			// From 19:00 to before 5:00 the night backdrop shows and nightTime is set; any other
			// hour reaches one of the evening branches, for example hour 12 takes the third.
			if (hour >= 19 || hour < 5) {
				Debug.Log ("trigg");
				night.SetActive (true);
				variableScript.nightTime = true;
			} else if (hour >= 5 && hour < 8) {
				evening.SetActive (true);
			} else if (hour >= 4 && hour < 19) {
				evening.SetActive (true);
			} 

		} 

		// A toggle that is off means muted, so a restored mute is shown as isOn false.
		if (variableScript.isMuted) {
			AudioListener.pause = true;
			AudioListener.volume = 0;
			muteButton.isOn = false;
		}

		if (variableScript.musicIsMuted) {
			muteMusic.isOn = false;
		}

		if (!variableScript.musicIsMuted) {
			bgaudio.Play ();
		}

		if (!variableScript.DayNight) {
			DayNightButton.isOn = false;
		}


		hiscr_val.text = "High Score : " + variableScript.hi_score;
		Time.timeScale = 1;
	}

	public void StartGame()
	{
		Application.LoadLevel (1);
	}

	public void Exit()
	{
		
		// Saving runs in a coroutine so the quit happens a frame after the file is written.
		StartCoroutine ("SaveAndQuit");

	}

	IEnumerator SaveAndQuit()
	{
		//Set up saving of data
		System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter ();
		// File.Create overwrites any earlier save, using the same four fields that variableScript
		// reads back on start.
		System.IO.FileStream tempFile = System.IO.File.Create (Application.persistentDataPath + "/gameInfo.dat");

		//fill data
		prefsData tempData = new prefsData ();
		tempData.hi_score = variableScript.hi_score;
		tempData.sound = variableScript.isMuted;
		tempData.DayNight = variableScript.DayNight;
		tempData.musicIsMuted = variableScript.musicIsMuted;

		//put data into file
		bf.Serialize (tempFile, tempData);
		tempFile.Close ();
		yield return null;

		Application.Quit ();
	}

	public void Mute()
	{
		// Pausing also zeroes volume and locks the music toggle; unpausing restores volume 1 and
		// unlocks it.
		AudioListener.pause = !AudioListener.pause;
		if (AudioListener.pause) {
			AudioListener.volume = 0;
			variableScript.isMuted = true;
			muteButton.isOn = false;
			muteMusic.interactable = false;
			

		} else if (!AudioListener.pause) {
			AudioListener.volume = 1;
			variableScript.isMuted = false;
			muteButton.isOn = true;
			muteMusic.interactable = true;

		}
	}

	public void MuteMusic()
	{

		// Music changes are ignored while all sound is muted.
		if (!variableScript.isMuted) {
			variableScript.musicIsMuted = !variableScript.musicIsMuted;
			if (variableScript.musicIsMuted) {
				bgaudio.Stop ();
				muteMusic.isOn = false;

			} else if (!variableScript.musicIsMuted) {
				bgaudio.Play ();
				muteMusic.isOn = true;
			}
		}
	}

	public void DayNightMode()
	{
		variableScript.DayNight = !variableScript.DayNight;
		// Reloading the current scene reruns Start, which picks the backdrop from the flipped
		// flag.
		Application.LoadLevel (Application.loadedLevel);
	}

	public void ShowInfo()
	{
		infoScreen.SetActive (true);
	}
	public void ShowSet()
	{
		setScreen.SetActive (true);
	}

	public void HideInfo()
	{
		infoScreen.SetActive (false);
	}
	public void HideSet()
	{
		setScreen.SetActive (false);
	}
}
