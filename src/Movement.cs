/*
 * Drives the egg: a CharacterController falls under gravity, jumps on request and, while grounded,
 * slides toward the basket held in the static target. Entering a trigger named tokri raises the
 * score and hi score. Hitting the camera's trigger costs one of 12 lives and respawns the egg on
 * its basket; losing the last life shows the end canvas and an interstitial ad and freezes time.
 * Pause, resume, retry and exit handlers drive the same canvas, the global audio listener and
 * Time.timeScale, and Exit saves settings before quitting.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using UnityEngine.UI;
using System.Collections;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

[RequireComponent(typeof(CharacterController))]
public class Movement : MonoBehaviour
{
    CharacterController character;
    protected Vector3 velocity = Vector3.zero;
    protected float ymove = 23.5f;
    protected float zmove = 1.5f;
    public static GameObject target;
    /// <summary>
    /// Starts at -1, so landing in the first basket gives a score of 0.
    /// </summary>
    protected int score = -1;
    protected int lives = 12;

    public Text scr_val;
    public Text hiscr_val;
    public Image[] eggs;
    public AudioSource crackSound;
    public Canvas endCanvas;

    InterstitialAd interstitial;
    GameObject pauseButton;
    GameObject tryAgain;
	TrailRenderer trail;
	public ParticleSystem clouds;
    // Use this for initialization
    void Start()
    {
		trail = GetComponent<TrailRenderer>();
        RequestInterstitial();
        pauseButton = GameObject.Find("pause");
        tryAgain = GameObject.Find("try-again");
        character = GetComponent<CharacterController>();
        target = GameObject.Find("tokri-1");
        lives = 12;
        score = -1;
        pauseButton.SetActive(true);
        endCanvas.gameObject.SetActive(false);
        // Play runs at 1.5 times normal speed, and resume restores the same value.
        Time.timeScale = 1.5f;
    }

    // Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape))
			pause();
		Vector3 move = Vector3.zero;

		if (!character.isGrounded){
			velocity += Physics.gravity * Time.deltaTime;
		}
		move += velocity;
		// Besides the accumulated velocity, one full gravity is added every frame, so the egg is
		// pushed downward even while grounded.
		move += Physics.gravity;
		move*= Time.deltaTime;

		character.Move(move);
		if(character.isGrounded){
			velocity = Vector3.zero;
			trail.enabled = false;
			// While grounded, x and z move toward the target basket at 2.5 units per second, and y
			// stays unchanged.
			transform.position = Vector3.MoveTowards(transform.position, 
			                                         new Vector3(target.transform.position.x, 
			            transform.position.y,target.transform.position.z), 
			                                         2.5f*Time.deltaTime);
		}
		if(!variableScript.nightTime){
			clouds.Simulate(Time.unscaledDeltaTime, true, false);
		}
	}
	
	public void Jump(){
		// Jumps are refused while the egg is airborne or while the camera is still moving between
		// steps.
		if(character.isGrounded && CameraFollow.moved){
			audio.Play();
			velocity = Vector3.up*ymove ;
			velocity += Vector3.forward*zmove;
			this.GetComponent<Animator>().Play("rotation");
			trail.enabled = true;
		}
	}
	
	IEnumerator OnTriggerEnter(Collider other){
		audio.Stop();
		if (other.name == "tokri")
        {
			
            target = other.gameObject;
            this.GetComponent<Animator>().Play("Null");
            score++;
            if (score > variableScript.hi_score)
            {
                variableScript.hi_score = score;
            }
            scr_val.text = "" + score;
            hiscr_val.text = "" + variableScript.hi_score;
        }
        // Touching the camera's trigger counts as a fall, but it is ignored while the camera is
        // still moving.
        if (other.tag == "MainCamera" && CameraFollow.moved)
        {
            lives--;
            trail.enabled = false;
            if (lives > 0)
            {
				// With 12 lives the first fall hides eggs[11] and the last fall hides eggs[0], so
				// eggs needs at least 12 entries.
				eggs[lives].gameObject.SetActive(false);
                renderer.enabled = false;
                velocity = Vector3.zero;
                // Respawning above the target lets the egg land on the same basket again, and that
                // landing adds one, so subtracting here leaves the score unchanged.
                score--;
                // Blocks NewBasket from spawning until its OnTriggerExit clears the flag.
                NewBasket.created = true;

                crackSound.audio.Play();
                // The egg stays hidden for one second of scaled time, then reappears one unit
                // above its target basket.
                yield return new WaitForSeconds(1.0f);
                renderer.enabled = true;
                this.transform.position = target.transform.position + new Vector3(0, 1, 0);
            }
            else if (lives <= 0)
            {
                eggs[lives].gameObject.SetActive(false);
                if (score > variableScript.hi_score)
                {
                    variableScript.hi_score = score;
                }
                if (!variableScript.isMuted)
                {
                    AudioListener.pause = true;
                    AudioListener.volume = 0;
                }
                Debug.Log(variableScript.isMuted);
                ShowInterstitial();
                endCanvas.gameObject.SetActive(true);
                GameObject.Find("resume").SetActive(false);
                tryAgain.SetActive(true);
                pauseButton.SetActive(false);
                // A time scale of 0 freezes play; Retry reloads the scene, and that scene's Start
                // sets the scale back to 1.5.
                Time.timeScale = 0;
            }
        }
    }
    private void RequestInterstitial()
    {
        string adUnitId = "YOUR_AD_UNIT_ID";
        interstitial = new InterstitialAd(adUnitId);
        AdRequest request = new AdRequest.Builder().AddTestDevice(AdRequest.TestDeviceSimulator)
                .AddTestDevice("YOUR_TEST_DEVICE_ID_1")
                .AddTestDevice("YOUR_TEST_DEVICE_ID_2")
                .AddTestDevice("0123456789ABCDEF")
                .AddTestDevice("YOUR_TEST_DEVICE_ID_3")
                .Build();
        interstitial.LoadAd(request);
    }
    private void ShowInterstitial()
    {
        if (interstitial.IsLoaded())
        {
            interstitial.Show();
        }
    }
    public void Retry()
    {
        if (!variableScript.isMuted)
        {
            AudioListener.pause = false;
            AudioListener.volume = 1;
        }
        Application.LoadLevel(Application.loadedLevel);
    }
    public void ExitToMain()
    {
        if (!variableScript.isMuted)
        {
            AudioListener.pause = false;
            AudioListener.volume = 1;
        }
        Application.LoadLevel(0);
    }
    void OnApplicationFocus()
    {
        // Pauses on a focus change only when the try-again object was found and lives remain, so
        // the game-over screen is left as it is.
        if (tryAgain != null && lives>0)
        {
            pause();
        }
    }

    public void pause()
    {
        endCanvas.gameObject.SetActive(true);
        tryAgain.SetActive(false);
        pauseButton.SetActive(false);
        if (!variableScript.isMuted)
        {
            AudioListener.pause = true;
            AudioListener.volume = 0;
        }
        Time.timeScale = 0;
    }
    public void resume()
    {
        endCanvas.gameObject.SetActive(false);
        pauseButton.SetActive(true);
        if (!variableScript.isMuted)
        {
            AudioListener.pause = false;
            AudioListener.volume = 1;
        }
        Time.timeScale = 1.5f;
    }
    public void Exit()
    {
        StartCoroutine("SaveAndQuit");
    }

    IEnumerator SaveAndQuit()
    {
        BinaryFormatter bf = new BinaryFormatter();
        // The hi score and settings are written with BinaryFormatter to gameInfo.dat in the
        // persistent data path, and the sound field takes isMuted.
        FileStream tempFile = File.Create(Application.persistentDataPath + "/gameInfo.dat");
        prefsData tempData = new prefsData();
        tempData.hi_score = variableScript.hi_score;
        tempData.sound = variableScript.isMuted;
        tempData.DayNight = variableScript.DayNight;
        tempData.musicIsMuted = variableScript.musicIsMuted;
        bf.Serialize(tempFile, tempData);
        tempFile.Close();
        yield return null;
        Application.Quit();
    }
}
