/*
 * Counts frames in windows of just over one second of level time and draws the last count in a box
 * centred near the bottom of the screen.
 */
using UnityEngine;

public class ViewFPS : MonoBehaviour {

	private float timeA;
	private int fps;
	private int lastFPS;

	// Use this for initialization
	void Start () {
		timeA =	Time.timeSinceLevelLoad;
	}
	
	// Update is called once per frame
	void Update () {
		if(Time.timeSinceLevelLoad - timeA <= 1)
			fps += 1;
		else
		{
			// Adds one for the frame that closes the window; lastFPS shows 0 until the first
			// window ends.
			lastFPS = fps + 1;
			timeA = Time.timeSinceLevelLoad;
			fps = 0;
		}
	}
	void OnGUI()
	{
		GUI.Box (new Rect((Screen.width/2)-50,Screen.height-40,100,30), "FPS = "+lastFPS);
	}
}
