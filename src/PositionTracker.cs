using UnityEngine;

public class PositionTracker : MonoBehaviour {
	public static PositionTracker Instance;

	public bool sendingWorldPosition;

	// Use this for initialization
	void Start () {
		Instance = this;

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void WorldPositionToggle(bool toggle) {
		sendingWorldPosition = toggle;
	}
}
