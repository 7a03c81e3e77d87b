/*
 * Keeps game settings and the high score in statics shared across scenes, on one instance that
 * survives scene loads. On start it loads them from gameInfo.dat through a binder that accepts
 * only prefsData. On quit it cancels the quit while allowQuit is false, saves the same fields,
 * then sets allowQuit.
 */
using UnityEngine;
using System.Collections;

public class variableScript : MonoBehaviour {

	public static GameObject newbasket;
	public static bool isMuted;
	public  static int hi_score;
	public static variableScript variables;
	public static bool allowQuit;
	public static bool DayNight = true;
	public static bool nightTime;
	public static bool musicIsMuted;




	void Awake()
	{
		// The first instance persists across loads; any later copy is destroyed, leaving one owner
		// of the shared statics.
		if (variables == null) {
			DontDestroyOnLoad (gameObject);
			variables = this;
		} else if (variables != this) {
			Destroy (gameObject);
		}
	}
	

	// Use this for initialization
	void Start () {

		// Clears every PlayerPrefs key on each start; the settings here come from the file
		// instead.
		PlayerPrefs.DeleteAll ();
		Application.targetFrameRate = 30;




		Application.runInBackground = true;

		allowQuit = false;

		// Without a save file the statics keep their defaults: DayNight true, everything else
		// false or 0.
		if (System.IO.File.Exists (Application.persistentDataPath + "/gameInfo.dat")) {
			System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter ();
			bf.Binder = new prefsDataBinder ();
			System.IO.FileStream tempFile = System.IO.File.Open (Application.persistentDataPath + "/gameInfo.dat", System.IO.FileMode.Open);
			try {
				// A refused type or corrupt data throws here before any static is assigned, so the
				// defaults remain.
				prefsData tempData = (prefsData)bf.Deserialize (tempFile);

				hi_score = tempData.hi_score;
				// The sound field holds isMuted, so true means muted.
				isMuted = tempData.sound;
				DayNight = tempData.DayNight;
				musicIsMuted = tempData.musicIsMuted;
			} finally {
				// Closed even when the file is refused, so the next save can replace it.
				tempFile.Close ();
			}
		}
	}

	void OnApplicationQuit()
	{
		if (!allowQuit) {
			Application.CancelQuit ();
		}
		// The coroutine runs synchronously up to its yield, so the file is written and allowQuit
		// is true before Quit on the next line.
		StartCoroutine ("DelayQuit");
		Application.Quit ();
	}

	IEnumerator DelayQuit()
	{
		
		//Saving 


		//Set up saving of data
		System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter ();
		System.IO.FileStream tempFile = System.IO.File.Create (Application.persistentDataPath + "/gameInfo.dat");

		//fill data
		prefsData tempData = new prefsData ();
		tempData.hi_score = hi_score;
		tempData.sound = isMuted;
		tempData.DayNight = DayNight;
		tempData.musicIsMuted = musicIsMuted;

		//put data into file
		bf.Serialize (tempFile, tempData);
		tempFile.Close ();

		allowQuit = true;

		yield return null;
	}

}

/// <summary>
/// These field names and types form the save file's layout, read back by variableScript.Start.
/// </summary>
[System.Serializable]
class prefsData
{
	public int hi_score;
	public bool sound;
	public bool DayNight;
	public bool musicIsMuted;
}

sealed class prefsDataBinder : System.Runtime.Serialization.SerializationBinder
{
	/// <summary>
	/// Matches only prefsData's full type name, ignoring the assembly name; any other type in the
	/// stream throws and stops deserialization.
	/// </summary>
	public override System.Type BindToType (string assemblyName, string typeName)
	{
		if (typeName == typeof(prefsData).FullName) {
			return typeof(prefsData);
		}
		throw new System.Runtime.Serialization.SerializationException ("Unexpected type in save data: " + typeName);
	}
}
