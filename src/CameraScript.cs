using UnityEngine;

public class CameraScript : MonoBehaviour {
	private float delta;
	private float fixedDelta;
	public Transform target;																									//Target of the camera
	public bool mode;																												//Camera mode: false for standard, true for free
	public int pos;
	public float distance = 9;																								//Initial distance, of the follower
	private float initialDistance;																							//Initial zoom distance of the camera
	public float boostFOV = 80;																							//FOV when boosting
	public float angle = 25;																										//Initial angle, of the follower
	public float angle2 = -15;																										//Initial angle #2, of the follower
	public float modeAngle = 135;																									//Free mode camera angling for horizontal
	public float modeAngle2 = 40;																									//Free mode camera angling for vertical
	public float inCarAngle = 60;																									//Camera angle for turning the in-car view
	public float autoLook = 1;																										//Auto-looking for in-car mode
	private float initialFOV;																										//Initial camera FOV

	private Transform follower;																									//Main camera behavior joint
	private GameObject tempFollow;
	private Transform follower2;																									//Angle #1 joint
	private GameObject tempFollow2;
	private Transform follower3;																									//Zoom joint
	private GameObject tempFollow3;
	private Transform follower4;																									//Angle #2 joint
	private GameObject tempFollow4;
	private Transform perspective;																								//Joint for tracking slipping/drifting
	private GameObject tempPerspective;
	private float lerpSpeed = 0;

	private Vector3 upDirection;																									//Camera up direction
	private Vector3 upDirectionLerpless;																									//Non-smoothed up direction
	private Vector3 unlockedDirection;																							//Camera direction when not centering on the player

	private float lockDirLerp;

	private bool locked = true;																									//Determines if the camera is locked behind the player
	private VehicleParent targetScript;																							//Target vehicle script

	private Vector2 camAxis;																										//Target camera axis

	private bool lookBackButton;																									//Virtual button for looking backward in a non-absolute fashion
	private bool lookBackButtonDown;																								//Virtual button for looking backward in a non-absolute fashion
	private bool lookForward = true;																								//If the in-car camera is forward or back
	private bool wantsLookForward = true;																							//If the in-car camera wants to be forward
	
	private float moveLerp = 1;																									//Temporary value for camera movement lerp
	private float moveLerp2 = 1;
	
	//Initialize
	public void Start () {
		initialFOV = GetComponent<Camera>().fieldOfView;															//Get initial camera FOV
		
		tempFollow = new GameObject();																								//Initial camera behavior
		follower = tempFollow.transform;
		tempFollow2 = new GameObject();
		follower2 = tempFollow2.transform;
		tempFollow3 = new GameObject();
		follower3 = tempFollow3.transform;
		tempFollow4 = new GameObject();
		follower4 = tempFollow4.transform;

		tempPerspective = new GameObject();
		perspective = tempPerspective.transform;

		if (target) {
			distance = 9;
			angle = 25;
			angle2 = -15;																											//Camera angling
			
			targetScript = target.GetComponent<VehicleParent>();																	//Grab target script
			
			distance += targetScript.camZoom;																						//Use distance offset
			angle += targetScript.camAngleChange;
			angle2 -= targetScript.camAngleChange;
			
			follower.localPosition = Vector3.zero;					 																//Reset follower
			follower.localEulerAngles = Vector3.zero;
			follower2.parent = follower;
			follower2.localPosition = Vector3.zero;
			follower2.localEulerAngles = new Vector3(angle, 0, 0);
			follower3.parent = follower2;
			follower3.localPosition = new Vector3(0, 0, -distance);
			initialDistance = distance;
			follower3.localEulerAngles = Vector3.zero;
			follower4.parent = follower3;
			follower4.localPosition = Vector3.zero;
			follower4.localEulerAngles = new Vector3(angle2, 0, 0);

			upDirection = target.up;
			upDirectionLerpless = upDirection;
			unlockedDirection = target.forward;
		}
	}
	
	public void SwitchVehicle () {
		targetScript = target.GetComponent<VehicleParent>();																	//Grab target script
		
		distance = 9;
		angle = 25;
		angle2 = -15;																											//Camera angling
		
		distance += targetScript.camZoom;																						//Use distance offset
		angle += targetScript.camAngleChange;
		angle2 -= targetScript.camAngleChange;
		
		follower.localPosition = Vector3.zero;					 																//Reset follower
		follower.localEulerAngles = Vector3.zero;
		follower2.parent = follower;
		follower2.localPosition = Vector3.zero;
		follower2.localEulerAngles = new Vector3(angle, 0, 0);
		follower3.parent = follower2;
		follower3.localPosition = new Vector3(0, 0, -distance);
		initialDistance = distance;
		follower3.localEulerAngles = Vector3.zero;
		follower4.parent = follower3;
		follower4.localPosition = Vector3.zero;
		follower4.localEulerAngles = new Vector3(angle2, 0, 0);

		upDirection = target.up;
		upDirectionLerpless = upDirection;
		unlockedDirection = target.forward;
	}
	
	//Update, runs after physics
	void Update () {
		delta = ControlScript.delta;
		camAxis = new Vector2(Input.GetAxis(ControlScript.camAxisXStatic), Input.GetAxis(ControlScript.camAxisYStatic)).normalized * Mathf.Clamp01(new Vector2(Input.GetAxis(ControlScript.camAxisXStatic), Input.GetAxis(ControlScript.camAxisYStatic)).magnitude);
		lookBackButton = Input.GetButton(ControlScript.lookBackButtonStatic);
		lookBackButtonDown = Input.GetButtonDown(ControlScript.lookBackButtonStatic);

		if (target) {
			if (targetScript.hitSource)
				distance = Mathf.Lerp(distance, targetScript.hitSource.isPlaying && targetScript.crashing ? initialDistance-1 : initialDistance, delta*(targetScript.hitSource.isPlaying ? 1 : 0.01f));												//Control distance zoom
			else
				distance = initialDistance;
			follower3.localPosition = new Vector3(0, 0, Mathf.Lerp(follower3.localPosition.z, -distance, delta*0.1f));
		}
		lerpSpeed = Mathf.Min(1, lerpSpeed+delta * 0.005f);																		//Control camera lerp speed

		if (target) {
			if (Input.GetButtonDown(ControlScript.changeCamModeButtonStatic) && pos == 0) {										//If free look button is pressed
				mode = !mode;																										//Toggle free mode
			}
			
			GetComponent<Camera>().fieldOfView = Mathf.Lerp(GetComponent<Camera>().fieldOfView, targetScript.boosting ? boostFOV : initialFOV, 0.003f*delta);		//FOV control

			if (pos == 0) {																											//Control positional camera
				targetScript.volumeFactor = Mathf.Min(1, Mathf.Max(0.3f, Vector3.Distance(transform.position, target.position)*0.2f));

				Vector3 angler = follower2.localEulerAngles;
				Vector3 angler2 = follower4.localEulerAngles;
				
				if (!mode) {																										//Control angling via spherical coordinates around the vehicle
					angler.y = camAxis.y < 0 ? 180 - camAxis.x*(90 - (90*Mathf.Abs(camAxis.y)*0.5f)) : camAxis.x*(90 - (90*Mathf.Abs(camAxis.y)*0.5f));

					angler.x = angle;
					angler2.x = angle2;
					
					follower2.localEulerAngles = angler;
					follower4.localEulerAngles = angler2;
				} else {																											//Control angling freely
					angler.x = angle + camAxis.y*10;
					angler2.x = angle2 - camAxis.y*modeAngle2;
					angler.y = camAxis.x * modeAngle -(lookForward && !lookBackButton ? 0 : 180);
					
					follower2.localEulerAngles = angler;
					follower4.localEulerAngles = angler2;
				}
			} else {
				targetScript.volumeFactor = 0.35f;
			}

			//Absolutely do not look forward/back while holding the camera down for free look, and make sure to position the camera in-line
			//with the player's vehicle.
			if ((lookBackButton && pos == 0) || (lookBackButtonDown && pos > 0) || ((!lookForward && camAxis.x == 0) || (camAxis.y < 0 && Mathf.Abs(camAxis.x) < 1 && !mode && pos == 0))) {
				if (targetScript.forwardSpeed < -1)
					wantsLookForward = false;
				
				if (Mathf.Abs(camAxis.x) == 0 || mode) {
					follower2.localEulerAngles = new Vector3(follower2.localEulerAngles.x, 180 + (mode ? (camAxis.x*modeAngle) : 0), follower2.localEulerAngles.z);
				}
			}
			
			if (targetScript.forwardSpeed > 1 || ((camAxis.y > 0 && !mode && pos == 0) || (pos > 0 && lookBackButtonDown && !lookForward)))
				wantsLookForward = true;
			
			//Cannot be out of locked mode in in-car mode.
			if (locked || pos > 0) {
				lookForward = wantsLookForward;
			} else {
				lookForward = true;
			}
			
			if (Input.GetButtonDown(ControlScript.changeCamPosButtonStatic)) {													//If camera view change button is pressed
				pos = pos == 0 ? 1 : 0;																							//Switch view
				GetComponent<Camera>().nearClipPlane = pos > 0 ? 0.5f : 1;																	//Set near-clip for first-person
			}
		}
	}
	
	//Change camera mode
	public void ChangeCamera () {																									//Function to allow direct input for changing the in-car/main camera
		pos = pos == 0 ? 1 : 0;
		GetComponent<Camera>().nearClipPlane = pos > 0 ? 0.5f : 1;
	}
	
	//Runs when object is disabled (camera gameobject is deactivated)
	void OnDisable () {
		if (gameObject.activeSelf && transform.parent != null && transform.parent.gameObject.activeSelf) {													//Make sure the camera doesn't think it's "aimed" while the player vehicle is deactivated
			transform.parent = null;
		}
	}

	//Fixed Update, runs before physics
	void FixedUpdate () {
		fixedDelta = ControlScript.fixedDelta;																						//Get synced fixed delta value
		
		if (target != null && targetScript != null) {																				//Main camera physics update
			perspective.position = target.position;
			if (targetScript.norm)
			  perspective.rotation = Quaternion.Lerp(perspective.rotation, Quaternion.LookRotation(targetScript.norm.transform.forward, target.up), 0.1f*fixedDelta);				//Control camera perspective joint

			if (pos == 0) {																											//If first *or* third person
				transform.parent = null;
				if (targetScript.oneGrounded || (!lookForward && !targetScript.inWater && !targetScript.crashing) || (!targetScript.oneGrounded && target.GetComponent<Rigidbody>().angularVelocity.sqrMagnitude < 1 && Vector3.Dot(Vector3.up, target.up) > 0.8f && Mathf.Abs(target.GetComponent<Rigidbody>().velocity.y) < 30 && !targetScript.inWater && !targetScript.crashing) || ((camAxis.x != 0 || camAxis.y != 0) && !targetScript.crashing && target.GetComponent<Rigidbody>().angularVelocity.sqrMagnitude < 1)) {	//Control locked state
					//if we were previously unlocked, reset lerpSpeed so we don't have a weird sudden jarring transition between states
					if (!locked) lerpSpeed = 0;
					locked = true;
				} else {
					//same as above - this is not jarring when moving at speed, but it is when stationary
					if (locked) lerpSpeed = 0;
					locked = false;
				}

				//Same stuff but in camera code
				moveLerp2 = ((locked && !targetScript.oneGrounded && camAxis.x == 0 && camAxis.y == 0 && !lookBackButton) && Vector3.Dot(target.forward, transform.forward) > 0.7f) ? 0.2f : 1;
				
				if (targetScript.camRoll && (targetScript.rollCrash || !targetScript.crashing)) {																//Control camera up direction and orientation
					upDirection = Vector3.Lerp(upDirection, targetScript.normalAverage, 0.01f*fixedDelta);
					upDirectionLerpless = targetScript.normalAverage;
					follower.rotation = Quaternion.Lerp(follower.rotation, targetScript.norm.transform.rotation, fixedDelta*0.1f);
					follower.position = target.TransformPoint(target.GetComponent<Rigidbody>().centerOfMass);
				} else {
					upDirection = Vector3.Lerp(upDirection, Vector3.up, 0.01f*fixedDelta);
					upDirectionLerpless = Vector3.up;
					follower.rotation = Quaternion.Lerp(follower.rotation, Quaternion.AngleAxis(target.eulerAngles.y, Vector3.up), fixedDelta*0.1f);
					follower.position = target.TransformPoint(target.GetComponent<Rigidbody>().centerOfMass);
				}

				lockDirLerp = ((Mathf.Abs(Vector3.Dot(target.GetComponent<Rigidbody>().velocity.normalized, Vector3.up)) < 0.7f || Vector3.Dot(unlockedDirection, target.GetComponent<Rigidbody>().velocity.normalized) < 0.2f)) ? 0.1f : 0.01f;

				//Control camera behavior when moving at speed, i.e. locked or unlocked
				if (target.GetComponent<Rigidbody>().velocity.sqrMagnitude > 25) {
					if (locked) { 																								//Control unlocked direction
						unlockedDirection = target.forward;
					} else {
						unlockedDirection = Vector3.Lerp(unlockedDirection, target.GetComponent<Rigidbody>().velocity.normalized, lockDirLerp*fixedDelta);
					}
				}
				if (!locked)
					follower.rotation = Quaternion.Lerp(follower.rotation, Quaternion.LookRotation(unlockedDirection, upDirection), lerpSpeed*fixedDelta);		//Control camera orientation when unlocked
				
				moveLerp = Mathf.Clamp(Mathf.Abs(camAxis.x)*10, 1, 10);														//Control camera movement lerping
					
				
				if (targetScript.oneGrounded)
				  follower2.localEulerAngles = new Vector3(follower2.localEulerAngles.x + Mathf.Sin(Time.time*40)*0.05f*Mathf.Min(1, Mathf.Abs(targetScript.forwardSpeed/80)), follower2.localEulerAngles.y, follower2.localEulerAngles.z);				//Apply some engine vibrations to camera

				//Raycast from the camera to the follower, and if anything is there, bring it in
				RaycastHit hit4;
				float normFactor;
				if (Physics.Raycast(transform.position, -upDirectionLerpless, out hit4, 3) && locked) {
				  if (hit4.collider.tag != "Spikes") normFactor = hit4.distance; else normFactor = 3;
				} else {
				    normFactor = 3;
				}
				
				//Actually apply a position and rotation to the camera
				transform.position = follower4.TransformPoint(Mathf.Lerp(follower4.InverseTransformPoint(transform.position+targetScript.normalAverage*Mathf.Max(0, Mathf.Min(3, 3-normFactor))).x, follower4.localPosition.x, Mathf.Max(0.1f, Mathf.Min(1, 0.001f*moveLerp*moveLerp2*targetScript.velMag*fixedDelta))), Mathf.Lerp(follower4.InverseTransformPoint(transform.position+targetScript.normalAverage*Mathf.Max(0, Mathf.Min(3, 3-normFactor))).y, follower4.localPosition.y, Mathf.Max(0.1f, Mathf.Min(1, 0.01f*moveLerp*moveLerp2*targetScript.velMag*fixedDelta))), Mathf.Lerp(follower4.InverseTransformPoint(transform.position+targetScript.normalAverage*Mathf.Max(0, Mathf.Min(3, 3-normFactor))).z, follower4.localPosition.z, Mathf.Max(0.1f, Mathf.Min(1, 0.01f*moveLerp*targetScript.velMag*fixedDelta))));
				transform.localRotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(follower4.forward + ((target.position-transform.position)*Mathf.Max(0, Mathf.Min(3, 3-normFactor)))*(mode && camAxis.y != 0 ? 0 : 0.5f), upDirection), moveLerp2*Mathf.Max(0.1f, Mathf.Min(1, 0.001f*targetScript.velMag*fixedDelta)));
			} else {																												//Control in-vehicle camera
				follower.gameObject.SetActive(false);
				follower2.gameObject.SetActive(false);
				follower3.gameObject.SetActive(false);
				follower4.gameObject.SetActive(false);

				transform.parent = targetScript.wheels.Length > 1 ? target : perspective;
				
				if (pos == 1) {
					if (!lookForward || lookBackButton) {
						transform.localPosition = targetScript.camBack;
					} else {
						transform.localPosition = targetScript.camForward;
					}
				}
					
				transform.localRotation = Quaternion.Lerp(transform.localRotation, Quaternion.Euler(new Vector3(camAxis.y*-inCarAngle-targetScript.upSpeed*autoLook, camAxis.x*inCarAngle+targetScript.sideSpeed*autoLook+(lookForward && !lookBackButton ? 0 : 180), 0)), 0.1f*fixedDelta/Mathf.Max(0.0001f, Time.timeScale)*Mathf.Ceil(Time.timeScale));
			}
		} else {
			transform.RotateAround(Vector3.up, 0.0015f);																			//If all else fails, rotate-around
		}
	}
	
	//Keeps the camera from going outside level geometry
	void OnTriggerStay(Collider trig) {
		if (pos == 0 && target && trig.gameObject.layer != 4) {
			Ray checkRay = new Ray();
			checkRay.origin = target.position;
			checkRay.direction = transform.position - target.position;
			RaycastHit hit2;
			if (trig.Raycast(checkRay, out hit2, Vector3.Distance(transform.position, target.position))) {
					if (!hit2.collider.transform.IsChildOf(target)) {
						 transform.position = hit2.point;
					}
			}
		}
	}
}
