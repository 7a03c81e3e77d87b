/*
 * Sets up the opening scene, then moves the camera up or down in fixed steps as the egg climbs or
 * falls. Awake places the first baskets, fits the field of view and font sizes to the screen,
 * shows the evening or night object by local hour and starts the music. Update clears the static
 * moved flag while the camera eases toward its next step; Movement reads this flag to block jumps
 * and falls.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public sealed class MonoPInvokeCallbackAttribute : System.Attribute
{
    public MonoPInvokeCallbackAttribute(Type type)
    {
    }
}

public class CameraFollow : MonoBehaviour {
	Transform anda;
	
	float origAspect = 0.5625f;
	float origWidth = 200;
	Text[] texts;
	float step = 16f;
	Vector3 newPos;
	Vector3 currVel = Vector3.zero;
	public static bool moved = true;
	public GameObject evening;
	public GameObject night;
	
	
	// Use this for initialization
	void Awake () {
		anda = GameObject.Find ("anda").transform;
		
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		float tempX = UnityEngine.Random.Range(-6f,6f);
		variableScript.newbasket = GameObject.Find("tokri-4");
		GameObject.Find("tokri-3").transform.FindChild("tokri").gameObject.GetComponent<Animator>().Play("1");
		// tokri-1, tokri-2 and the egg share one random x in [-6, 6], so the egg starts lined up
		// with both.
		GameObject.Find("tokri-1").transform.position = new Vector3(tempX,0,0);
		GameObject.Find("tokri-2").transform.position = new Vector3(tempX,8,3);
		anda.transform.position = new Vector3(tempX, anda.transform.position.y, anda.transform.position.z);

		tempX = UnityEngine.Random.Range(-3f,3f);
		GameObject.Find("tokri-4").transform.position = new Vector3(tempX, 24f, 9f);
		variableScript.newbasket.transform.FindChild("tokri").gameObject.GetComponent<Animator>().Play("2");
				
		texts = FindObjectsOfType<Text>();
		float width = Screen.width;
		float height = Screen.height;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		float aspect = width / height;	// current aspect ratio
		
		// On a 720x1440 screen the aspect is 0.5, so the field of view grows by 0.5625 / 0.5 =
		// 1.125; a 9:16 screen keeps it unchanged.
		this.camera.fieldOfView = (origAspect / aspect)*this.camera.fieldOfView;
		
		foreach(Text text in texts)
		{
			// A 400-pixel-wide screen doubles each font size against the 200-pixel reference
			// width.
			text.fontSize = (int)Mathf.Round(text.fontSize * width / origWidth);
		}

		newPos = transform.position;
		float time = System.DateTime.Now.TimeOfDay.Hours;
		evening.SetActive(false);
		night.SetActive(false);
		if(variableScript.DayNight){
			// Hours 19 to 4 show night and set nightTime, which stops cloud simulation in
			// Movement; hours 5 to 18 show evening.
			if(time >= 19 || time < 5){
				night.SetActive(true);
				variableScript.nightTime = true;
			}
			else if(time >= 5 && time < 8){
				evening.SetActive(true);
			}
			else if(time >= 4 && time < 19){
				evening.SetActive(true);
			}
		}
		
		if(!variableScript.musicIsMuted){
			GameObject.Find("bgaudio").audio.Play();
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(anda.renderer.enabled && moved){
			// The target rises 16 units when the egg is more than 8 above the camera and drops 16
			// units when it is more than 13.1 below; z shifts by 6 with it.
			if((transform.position.y - anda.position.y) < -8f){
				newPos += new Vector3(0,step,6);
				moved = false;
			}
			else if((transform.position.y - anda.position.y) > 13.1){
				newPos += new Vector3(0,-step,-6);
				moved = false;
			}
			GameObject[] platforms = GameObject.FindGameObjectsWithTag("tokri-parent");
			foreach (GameObject p in platforms){if((p.transform.position.y - transform.position.y) < -32f){
					Destroy(p.gameObject);
				}
			}
		}
		transform.position = Vector3.SmoothDamp(transform.position,newPos,ref currVel, 0.5f);
		// moved turns true again once the camera is within 0.5 units of the target height.
		if(Mathf.Abs(transform.position.y-newPos.y) <= 0.5f){
			moved = true;
		}
		
	}


}
