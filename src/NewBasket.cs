/*
 * Spawns the next basket each time its trigger is entered, placing it 8 units higher and 3 units
 * further forward than the last spawned basket, which is kept in variableScript.newbasket. A
 * random state from 0 to 3 picks the clip played on the new basket's tokri Animator, and the
 * previous state narrows where its x may fall. The static created flag, which Movement also sets
 * on a respawn, blocks spawning until OnTriggerExit clears it, so one entry spawns at most one
 * basket.
 */
using UnityEngine;

public class NewBasket : MonoBehaviour {
	public GameObject basket;	
	public static float animatorSpeed = 1.0f;
	int newY = 8;
	int newZ = 3;
	float x,tempMin,tempMax;
	/// <summary>
	/// State of the previous spawn; it starts at 0 for each instance.
	/// </summary>
	int prevState;
	Vector3 prevPos ;
	public static bool created = false;

	// Use this for initialization
	void Start () {
	}
	
	void OnTriggerEnter() {
		if(!created){
			prevPos = variableScript.newbasket.transform.position;
			// Random.Range with int arguments excludes the upper bound, so state is 0, 1, 2 or 3.
			int state = Random.Range(0,4);
			switch(state){
			case 0:
				switch(prevState){
				case 0:
					// After a state-0 basket, another state-0 basket sits straight above the
					// previous one.
					variableScript.newbasket = (GameObject)Instantiate (basket,prevPos + new Vector3(0,newY,newZ), Quaternion.identity);	
					break;
				case 1:
					// After a state-1 basket, x is drawn from the full [-6, 6] range.
					x = UnityEngine.Random.Range(-6f,6f);
					variableScript.newbasket = (GameObject) Instantiate (basket,new Vector3(x,prevPos.y + newY,prevPos.z+newZ), Quaternion.identity);	
					break;
				case 2:
					tempMin = prevPos.x - 1.5f;
					tempMax = prevPos.x + 1.5f;
					x = UnityEngine.Random.Range(tempMin,tempMax);
					variableScript.newbasket = (GameObject) Instantiate (basket,new Vector3(x,prevPos.y + newY,prevPos.z+newZ), Quaternion.identity);	
					break;
				case 3:
					tempMin = prevPos.x - 1f;
					tempMax = prevPos.x + 1f;
					x = UnityEngine.Random.Range(tempMin,tempMax);
					variableScript.newbasket = (GameObject) Instantiate (basket,new Vector3(x,prevPos.y + newY,prevPos.z+newZ), Quaternion.identity);	
					break;
				}
				variableScript.newbasket.transform.FindChild("tokri").gameObject.GetComponent<Animator>().Play("0");
				break;
				
				
				
			case 1:
				// State 1 always centres the basket at x = 0, whatever came before.
				variableScript.newbasket = (GameObject)Instantiate (basket,new Vector3(0,prevPos.y + newY,prevPos.z+newZ), Quaternion.identity);	
				variableScript.newbasket.transform.FindChild("tokri").gameObject.GetComponent<Animator>().Play("1");
				break;
				
			case 2:
				switch(prevState){
				case 0:
					tempMin = prevPos.x - 1.5f;
					tempMax = prevPos.x + 1.5f;
					// Only one bound is clamped: with prevPos.x = -2 the range [-3.5, -0.5]
					// becomes [-3, -0.5].
					if(tempMin < -3f){
						tempMin = -3f;
					}
					else if(tempMax > 3f){
						tempMax = 3f;
					}
					x = UnityEngine.Random.Range(tempMin,tempMax);
					variableScript.newbasket = (GameObject) Instantiate (basket,new Vector3(x,prevPos.y + newY,prevPos.z+newZ), Quaternion.identity);	
					break;
				case 1:
					tempMin = -3f;
					tempMax = 3f;
					x = UnityEngine.Random.Range(tempMin,tempMax);
					variableScript.newbasket = (GameObject) Instantiate (basket,new Vector3(x,prevPos.y + newY,prevPos.z+newZ), Quaternion.identity);	
					break;
				case 2:
					tempMin = -3f;
					tempMax = 3f;
					x = UnityEngine.Random.Range(tempMin,tempMax);
					variableScript.newbasket = (GameObject) Instantiate (basket,new Vector3(x,prevPos.y + newY,prevPos.z+newZ), Quaternion.identity);	
					// After two state-2 baskets in a row, the new one's animation runs backward,
					// and the sign is kept when animatorSpeed is applied further down.
					variableScript.newbasket.transform.FindChild("tokri").gameObject.GetComponent<Animator>().speed = -1;
					break;
				case 3:
					tempMin = prevPos.x - 2.5f;
					tempMax = prevPos.x + 2.5f;
					if(tempMin < -3f){
						tempMin = -3f;
					}
					else if(tempMax > 3f){
						tempMax = 3f;
					}
					x = UnityEngine.Random.Range(tempMin,tempMax);
					variableScript.newbasket = (GameObject) Instantiate (basket,new Vector3(x,prevPos.y+ newY,prevPos.z+newZ), Quaternion.identity);	
					break;
				}	
				variableScript.newbasket.transform.FindChild("tokri").gameObject.GetComponent<Animator>().Play("2");
				break;
				
			case 3:
				switch(prevState){
				case 0:
					tempMin = prevPos.x - 1f;
					tempMax = prevPos.x + 1f;
					// State 3 allows x within [-5, 5], which is wider than the [-3, 3] of state 2.
					if(tempMin < -5f){
						tempMin = -5f;
					}
					else if(tempMax > 5f){
						tempMax = 5f;
					}
					x = UnityEngine.Random.Range(tempMin,tempMax);
					variableScript.newbasket = (GameObject) Instantiate (basket,new Vector3(x,prevPos.y + newY,prevPos.z+newZ), Quaternion.identity);	
					break;
				case 1:
					variableScript.newbasket = (GameObject) Instantiate (basket,new Vector3(0,prevPos.y + newY,prevPos.z+newZ), Quaternion.identity);	
					break;
				case 2:
					tempMin = prevPos.x - 2.5f;
					tempMax = prevPos.x + 2.5f;
					if(tempMin < -5f){
						tempMin = -5f;
					}
					else if(tempMax > 5f){
						tempMax = 5f;
					}
					x = UnityEngine.Random.Range(tempMin,tempMax);
					variableScript.newbasket = (GameObject) Instantiate (basket,new Vector3(x,prevPos.y + newY,prevPos.z+newZ), Quaternion.identity);	
					break;
				case 3:
					tempMin = prevPos.x - 2f;
					tempMax = prevPos.x + 2f;
					if(tempMin < -5f){
						tempMin = -5f;
					}
					else if(tempMax > 5f){
						tempMax = 5f;
					}
					x = UnityEngine.Random.Range(tempMin,tempMax);
					variableScript.newbasket = (GameObject) Instantiate (basket,new Vector3(x,prevPos.y + newY,prevPos.z+newZ), Quaternion.identity);	
					variableScript.newbasket.transform.FindChild("tokri").gameObject.GetComponent<Animator>().speed = -1;
					break;
				}	
				
				variableScript.newbasket.transform.FindChild("tokri").gameObject.GetComponent<Animator>().Play("3");
				
				break;
			}
			// Each new basket animates 0.01 faster, a reversed one (speed -1 above) still in reverse. The
			// field is static, so the increase carries over scene reloads; after 100 baskets the speed is 2.0.
			animatorSpeed+=0.01f;
			Animator tokriAnimator = variableScript.newbasket.transform.FindChild("tokri").gameObject.GetComponent<Animator>();
			tokriAnimator.speed= tokriAnimator.speed < 0 ? -animatorSpeed : animatorSpeed;
			// The chosen state becomes the one the next spawn compares against.
			prevState = state;

			created = true;
		}
	}

	void OnTriggerExit() {
		// Leaving the trigger re-arms spawning for the next entry; created is static, so this also
		// clears a block set by Movement.
		created = false;
	}
}
