/*
 * Sits on each visual wheel. It finds its VehicleParent on Awake (CarWheelColScript.Start reads
 * it), spins the wheel by the collider's rpm, pops the tyre on ground tagged "Spikes" and mends it
 * while RandomMatchmaker.repairTires is on. While the wheel skids it screeches and lays a tire mark
 * (ControlScript.tireMark), marked done when the skid ends; a popped rim on the ground places the
 * sparks (sparkPos, sparkRot) that a SparkScript follows.
 */
using UnityEngine;

public class CarWheelScript : MonoBehaviour
{
	[System.NonSerialized]
	public VehicleParent carScript;
	[System.NonSerialized]
	public bool popped;

	public AudioSource hitSnd;
	public AudioClip rimSnd;
	public AudioClip[] tireSnd;
	public bool doesSkid = true;
	public AudioSource screech;
	public AudioSource popSound;
	public Transform sparkObject;
	public float skidSlip = 0.5f;

	[System.NonSerialized]
	public Vector3 sparkPos;
	[System.NonSerialized]
	public Quaternion sparkRot;

	private CarWheelColScript colScript;
	private WheelCollider wheelCol;
	private TireMarkScript currentMark;
	private Transform currentSparks;

	void Awake ()
	{
		for (Transform t = transform.parent; t && !carScript; t = t.parent)
			carScript = t.GetComponent<VehicleParent>();
	}

	void FindCollider ()
	{
		foreach (CarWheelColScript c in carScript.GetComponentsInChildren<CarWheelColScript>(true))
			if (c.visualWheel == transform) colScript = c;
		if (colScript) wheelCol = colScript.GetComponent<WheelCollider>();
	}

	void Update ()
	{
		if (!carScript) return;
		if (!wheelCol) FindCollider();
		if (!wheelCol) return;

		transform.Rotate(wheelCol.rpm * 6 * Time.deltaTime, 0, 0);

		if (popped && RandomMatchmaker.repairTires) SetPopped(false);

		WheelHit hit;
		bool grounded = wheelCol.GetGroundHit(out hit);
		if (grounded && !popped && hit.collider && hit.collider.tag == "Spikes") SetPopped(true);

		bool skidding = grounded && doesSkid && Mathf.Abs(hit.sidewaysSlip) + Mathf.Abs(hit.forwardSlip) > skidSlip;
		if (screech) {
			if (skidding && !screech.isPlaying) screech.Play();
			else if (!skidding && screech.isPlaying) screech.Stop();
		}
		if (skidding && !currentMark && ControlScript.tireMark) {
			Transform mark = (Transform)Instantiate(ControlScript.tireMark, hit.point, Quaternion.LookRotation(carScript.transform.forward, hit.normal));
			currentMark = mark.GetComponent<TireMarkScript>();
		} else if (!skidding && currentMark) {
			currentMark.done = true;
			currentMark = null;
		}

		if (popped && grounded) {
			sparkPos = hit.point;
			sparkRot = Quaternion.LookRotation(-carScript.transform.forward, hit.normal);
			if (!currentSparks && sparkObject) {
				currentSparks = (Transform)Instantiate(sparkObject, sparkPos, sparkRot);
				currentSparks.GetComponent<SparkScript>().target = transform;
			}
		} else if (currentSparks) {
			Destroy(currentSparks.gameObject);
			currentSparks = null;
		}
	}

	void SetPopped (bool pop)
	{
		popped = pop;
		wheelCol.radius = pop ? colScript.poppedRadius : colScript.initialRadius;
		if (pop && popSound) popSound.Play();
	}
}
