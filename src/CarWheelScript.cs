/*
 * Sits on each visual wheel. It finds its VehicleParent on Awake (CarWheelColScript.Start reads
 * it), spins the wheel by the collider's rpm, turns it by the steer angle and tilts it by the camber,
 * pops the tyre on ground tagged "Spikes" and mends it while RandomMatchmaker.repairTires is on.
 * While the wheel skids it screeches and lays a tire mark (ControlScript.tireMark): a strip whose
 * mesh gains a segment across the contact point each 1/tireMarkQuality of travel, up to
 * tireMarkLength segments, marked done when the skid ends or the strip is full; a popped wheel's
 * strip takes the mark's rimMaterial. A popped rim on the ground places the sparks (sparkPos,
 * sparkRot) that a SparkScript follows.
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
	private Mesh markMesh;
	private Vector3 lastMarkPoint;
	private Quaternion initialRotation;
	private float spin;
	private Transform currentSparks;

	void Awake ()
	{
		for (Transform t = transform.parent; t && !carScript; t = t.parent)
			carScript = t.GetComponent<VehicleParent>();
		initialRotation = transform.localRotation;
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

		spin += wheelCol.rpm * 6 * Time.deltaTime;
		transform.localRotation = initialRotation * Quaternion.Euler(0, wheelCol.steerAngle, colScript.camber) * Quaternion.Euler(spin, 0, 0);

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
			Transform mark = (Transform)Instantiate(ControlScript.tireMark, Vector3.zero, Quaternion.identity);
			currentMark = mark.GetComponent<TireMarkScript>();
			markMesh = mark.GetComponent<MeshFilter>().mesh;
			if (popped) mark.renderer.material = currentMark.rimMaterial;
		}
		if (skidding && currentMark && (markMesh.vertexCount == 0 || (hit.point - lastMarkPoint).magnitude >= 1f / ControlScript.tireMarkQuality))
			AddMarkSegment(hit);
		if (currentMark && (!skidding || markMesh.vertexCount >= ControlScript.tireMarkLength * 2)) {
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

	// Two vertices across the contact point, the wheel's width apart, joined to the last two.
	void AddMarkSegment (WheelHit hit)
	{
		Vector3[] verts = markMesh.vertices;
		Color[] colors = markMesh.colors;
		int[] tris = markMesh.triangles;
		int n = verts.Length;
		System.Array.Resize(ref verts, n + 2);
		System.Array.Resize(ref colors, n + 2);
		Vector3 side = hit.sidewaysDir * (popped ? colScript.rimWidth : colScript.width);
		verts[n] = hit.point - side;
		verts[n + 1] = hit.point + side;
		colors[n] = colors[n + 1] = Color.white;
		if (n > 0) {
			System.Array.Resize(ref tris, tris.Length + 6);
			System.Array.Copy(new int[] { n - 2, n, n - 1, n - 1, n, n + 1 }, 0, tris, tris.Length - 6, 6);
		}
		markMesh.vertices = verts;
		markMesh.colors = colors;
		markMesh.triangles = tris;
		lastMarkPoint = hit.point;
	}

	void SetPopped (bool pop)
	{
		popped = pop;
		wheelCol.radius = pop ? colScript.poppedRadius : colScript.initialRadius;
		if (pop && popSound) popSound.Play();
	}
}
