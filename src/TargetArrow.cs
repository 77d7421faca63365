using UnityEngine;

/// <summary>
/// Turns this object each frame to face the target, using the camera's up direction for roll, and
/// exposes itself through a static Instance set in Start.
/// </summary>
public class TargetArrow : MonoBehaviour {

	public static TargetArrow Instance; 
	public GameObject targetObject;
	public GameObject cameraObject;
	// Use this for initialization
	void Start () {
		Instance = this;
	}
	
	// Update is called once per frame
	void Update () {
	
		if(targetObject != null)
		{
			gameObject.transform.LookAt(targetObject.transform, cameraObject.transform.up); 			
		}	
	}
}
