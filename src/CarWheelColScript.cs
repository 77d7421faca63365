using UnityEngine;

public class CarWheelColScript : MonoBehaviour {
	public Transform visualWheel;																						//Reference to visual wheel's object
	public bool steered;																								//If wheel is a steering wheel
	public bool driven;																									//If wheel is a driving wheel
	[System.NonSerialized]
	public bool invert;																									//If wheel should rotate to a different direction than the direction of movement
	public bool inverseSteer;																							//If wheel should change direction with accelerating or braking
	public bool ebrake;																									//If wheel is affected by the e-brake
	[System.NonSerialized]
	public bool initialSteered;																							//If wheel was initially steered
	[System.NonSerialized]
	public bool initialInverseSteer;																					//If wheel was initially inverse steered
	public float camber;																								//If wheel tilts when turning
	public float caster;																								//If wheel tilts when turning opposite to the steering direction
	public float grip = 1;																								//Grip coefficient for adhesion
	public float sideGrip = 1;																							//Grip coefficient for side friction
	[System.NonSerialized]
	public float initialGrip = 1;																						//Initial grip
	[System.NonSerialized]
	public float initialSideGrip = 1;																					//Initial sideway grip
	[System.NonSerialized]
	public float wideFric = 1;																							//Difference factor for sidewall friction
	public CapsuleCollider wideCol;																						//Wide collider if deflated
	public CapsuleCollider vertCol;																						//Vertical collider if deflated
	private WheelEnhance wideEnhance;
	private WheelEnhance vertEnhance;
	[System.NonSerialized]
	public float initialRadius;																							//Wheel radius
	public float poppedRadius;																							//Wheel radius of rim
	public float width;																									//Wheel collider thickness
	public float rimWidth;																								//Wheel rim thickness
	private WheelCollider wheelCol;																						//Reference to the WheelCollider component on the object
	private CarWheelScript visualScript;																				//Reference to visual wheel script

	//Initialize on start
	void Start () {
		wheelCol = GetComponent<WheelCollider>();																				//Grab wheel collider component reference
		visualScript = visualWheel.GetComponent<CarWheelScript>();

		//single-wheeled vehicles shouldn't turn, nor should they have camber
		if (visualScript.carScript.wheels.Length == 1) {
			steered = false;
			inverseSteer = false;
			camber = 0;
		}

		//no camber on a normal two-wheeled setup, one axle will be just wrong
		if (visualScript.carScript.wheels.Length == 2 && !visualScript.carScript.singleAxle) {
			camber = 0;
		}
		
		initialSteered = steered;																								//Initial values for gameplay reference
		initialInverseSteer = inverseSteer;
		initialRadius = wheelCol.radius;
		initialGrip = grip;
		initialSideGrip = sideGrip;
		
		width = Mathf.Min(width, wheelCol.radius-0.01f);																		//Sent wide and vert collider radius and height for convenient editing and use with WheelEnhance component
		rimWidth = Mathf.Min(rimWidth, poppedRadius-0.01f);
		
		wideFric = 1 + ((width-0.15f)*0.1f);																			//Control sidewall friction for tire width
		
		if (vertCol && wideCol) {
			wideEnhance = wideCol.GetComponent<WheelEnhance>();
			vertEnhance = vertCol.GetComponent<WheelEnhance>();
			vertCol.transform.localPosition = new Vector3(vertCol.transform.localPosition.x, wheelCol.radius*0.5f, vertCol.transform.localPosition.z);
			wideCol.radius = width;
			vertCol.radius = width;
			wideCol.height = wheelCol.radius*2;
			vertCol.height = wheelCol.radius;
			wideEnhance.poppedRadius = rimWidth;
			wideEnhance.poppedHeight = poppedRadius*2;
			vertEnhance.poppedRadius = rimWidth;
			vertEnhance.poppedHeight = poppedRadius;

			wideEnhance.carScript = visualScript.carScript;
			vertEnhance.carScript = visualScript.carScript;
		}
		
		if (!visualScript.enabled) {
			gameObject.SetActive(false);
			Debug.Log("Turning off wheel thing");
		}
	}
	
	//Fixed Update
	void FixedUpdate () {
		if (caster != 0) { 
			camber = (caster*wheelCol.steerAngle)*0.01f;																		//If caster, camber follows steering angle
		}
		
		if (!steered) {
			wheelCol.steerAngle = 0;																						//If not steered, reset steering
		}
	}

	//Debug draw gizmos when selecting the object
	void OnDrawGizmosSelected () {
		if (!wheelCol) {																									//Ensure we have the WheelCollider and VisualWheel Transform references
			wheelCol = GetComponent<WheelCollider>();
		} else {
			Gizmos.matrix = Matrix4x4.identity;
			
			Gizmos.color = Color.white;
			
			Gizmos.DrawLine(visualWheel.TransformPoint(0, wheelCol.radius, -width), visualWheel.TransformPoint(0, wheelCol.radius, width));
			Gizmos.DrawLine(visualWheel.TransformPoint(0, -wheelCol.radius, -width), visualWheel.TransformPoint(0, -wheelCol.radius, width));
			Gizmos.DrawLine(visualWheel.TransformPoint(wheelCol.radius, 0, -width), visualWheel.TransformPoint(wheelCol.radius, 0, width));
			Gizmos.DrawLine(visualWheel.TransformPoint(-wheelCol.radius, 0, -width), visualWheel.TransformPoint(-wheelCol.radius, 0, width));
			
			Gizmos.color = Color.yellow;
			
			Gizmos.DrawLine(visualWheel.TransformPoint(0, poppedRadius, -rimWidth), visualWheel.TransformPoint(0, poppedRadius, rimWidth));
			Gizmos.DrawLine(visualWheel.TransformPoint(0, -poppedRadius, -rimWidth), visualWheel.TransformPoint(0, -poppedRadius, rimWidth));
			Gizmos.DrawLine(visualWheel.TransformPoint(poppedRadius, 0, -rimWidth), visualWheel.TransformPoint(poppedRadius, 0, rimWidth));
			Gizmos.DrawLine(visualWheel.TransformPoint(-poppedRadius, 0, -rimWidth), visualWheel.TransformPoint(-poppedRadius, 0, rimWidth));
			
			for (float i = 0.0f; i < Mathf.PI*2; i += 0.1f) {
				Gizmos.color = Color.white;
				
				Gizmos.DrawLine(visualWheel.TransformPoint(wheelCol.radius*Mathf.Sin(i), wheelCol.radius*Mathf.Cos(i), -width), visualWheel.TransformPoint(wheelCol.radius*Mathf.Sin(i+0.1f), wheelCol.radius*Mathf.Cos(i+0.1f), -width));
				Gizmos.DrawLine(visualWheel.TransformPoint(wheelCol.radius*Mathf.Sin(i), wheelCol.radius*Mathf.Cos(i), width), visualWheel.TransformPoint(wheelCol.radius*Mathf.Sin(i+0.1f), wheelCol.radius*Mathf.Cos(i+0.1f), width));
				
				Gizmos.color = Color.yellow;
				
				Gizmos.DrawLine(visualWheel.TransformPoint(poppedRadius*Mathf.Sin(i), poppedRadius*Mathf.Cos(i), -rimWidth), visualWheel.TransformPoint(poppedRadius*Mathf.Sin(i+0.1f), poppedRadius*Mathf.Cos(i+0.1f), -rimWidth));
				Gizmos.DrawLine(visualWheel.TransformPoint(poppedRadius*Mathf.Sin(i), poppedRadius*Mathf.Cos(i), rimWidth), visualWheel.TransformPoint(poppedRadius*Mathf.Sin(i+0.1f), poppedRadius*Mathf.Cos(i+0.1f), rimWidth));
			}
		}
	}
}
