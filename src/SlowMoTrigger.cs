/*
 * Handles a trigger that a car's front collider enters: it turns off the camera-follow script,
 * snaps the main camera to a fixed stunt view and drops time scale to 0.2. Update then raises time
 * scale while the stunt timer runs, and once the timer reaches its max it restores normal time and
 * turns the camera script back on. In multiplayer, only the player's car triggers it, and it also
 * fires an achievement.
 */
using UnityEngine;

public class SlowMoTrigger : MonoBehaviour {
	public Transform mainCam;
	private CameraScript camScript; 
	public Transform camTarget;
	private bool stuntActive = false;
	/// <summary>
	/// Starts equal to the max, so the timer reads as finished until a trigger resets it to zero.
	/// </summary>
	private float stuntTimer =2.0f;
	private float stuntTimerMax = 2.0f;

	// Use this for initialization
	void Start () {
		stuntTimer = stuntTimerMax;
	}
	
	// Update is called once per frame
	void Update () {
		if(stuntActive){
			if(stuntTimer < stuntTimerMax){
				stuntTimer += Time.deltaTime;
				// Time.deltaTime is scaled, so both the timer and this ramp advance slowly while
				// time is slowed; the scale climbs from 0.2 until the timer ends and is then set
				// to exactly 1.
				Time.timeScale += Time.deltaTime/4;
			}
			else{
				stuntActive = false;
				stuntTimer = stuntTimerMax;
				Time.timeScale = 1.0f;	
				
					
				camScript = mainCam.GetComponent<CameraScript>();
				camScript.enabled = true;
			}
		}
	}

	void OnTriggerEnter(Collider otherCollider){

		if(otherCollider.name != "frontcol" )
			return;

		// The car tag sits on the collider's grandparent. In multiplayer, other cars return here,
		// while in single player any frontcol collider passes.
		if(otherCollider.gameObject.transform.parent.transform.parent.gameObject.tag != "PlayerCar" && ControlScript.Instance.multiPlayer == true)
			return;


		camScript = mainCam.GetComponent<CameraScript>();
		camScript.enabled = false;
		
		mainCam.position = camTarget.position;
		mainCam.rotation = camTarget.rotation;
		
		stuntTimer = 0.0f;
		stuntActive = true;
		
		
		Time.timeScale = 0.2f;

		if (ControlScript.Instance.multiPlayer) {
			AchievementTriggerManager.Instance.HitTrigger("Look Ma’, No Hands!");
		}
		
	}
}
