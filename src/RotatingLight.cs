using UnityEngine;

public class RotatingLight : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		transform.Rotate(Vector3.forward*200*Time.deltaTime);
	}
}
