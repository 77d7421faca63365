/*
 * Sits on a tyre's capsule collider, a child of the wheel collider. While its wheel is popped the
 * capsule takes the rim's size (poppedRadius, poppedHeight, set by CarWheelColScript), otherwise
 * its own size from Start.
 */
using UnityEngine;

public class WheelEnhance : MonoBehaviour
{
	[System.NonSerialized]
	public float poppedRadius;
	[System.NonSerialized]
	public float poppedHeight;
	[System.NonSerialized]
	public VehicleParent carScript;

	private CapsuleCollider capsule;
	private CarWheelScript wheelScript;
	private float radius;
	private float height;

	void Start ()
	{
		capsule = GetComponent<CapsuleCollider>();
		radius = capsule.radius;
		height = capsule.height;
		CarWheelColScript colScript = transform.parent.GetComponent<CarWheelColScript>();
		wheelScript = colScript.visualWheel.GetComponent<CarWheelScript>();
	}

	void FixedUpdate ()
	{
		capsule.radius = wheelScript.popped ? poppedRadius : radius;
		capsule.height = wheelScript.popped ? poppedHeight : height;
	}
}
