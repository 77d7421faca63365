/*
 * Cycles this object's material through seven colours: purple, red, orange, yellow, green, blue,
 * light purple and back to purple, swapping each time the timer passes timerReset. stepColour
 * names the current colour, so its inspector value sets where the cycle starts, and the first swap
 * moves to the colour after it.
 */
using UnityEngine;

public class ColourStairs : MonoBehaviour 
{
	public Material PurpleMat;
	public Material RedMat;
	public Material OrangeMat;
	public Material YellowMat;
	public Material GreenMat;
	public Material BlueMat;
	public Material LightPurpleMat;

	public enum StepColour
	{
		Purple,
		Red,
		Orange,
		Yellow,
		Green,
		Blue,
		LightPurple
	}

	public StepColour stepColour;
	float stepTimer;
	float timerReset = 0.15f;

	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		// The frame that swaps adds no time and drops any overshoot, so the period is a little
		// over 0.15 s. At 0.02 s per frame the timer reaches 0.16 after 8 frames and the ninth
		// frame swaps, giving a swap every 0.18 s.
		if (stepTimer < timerReset) 
		{
			stepTimer += Time.deltaTime;
		} 
		else 
		{
			stepTimer = 0;
			ShiftColour ();
		}
	}

	void ShiftColour()
	{
		switch (stepColour) 
		{
			case StepColour.Purple:
				gameObject.GetComponent<Renderer>().material = RedMat;
				stepColour = StepColour.Red;
				break;
			case StepColour.Red:
				gameObject.GetComponent<Renderer>().material = OrangeMat;
				stepColour = StepColour.Orange;
				break;
			case StepColour.Orange:
				gameObject.GetComponent<Renderer>().material = YellowMat;
				stepColour = StepColour.Yellow;
				break;
			case StepColour.Yellow:
				gameObject.GetComponent<Renderer>().material = GreenMat;
				stepColour = StepColour.Green;
				break;
			case StepColour.Green:
				gameObject.GetComponent<Renderer>().material = BlueMat;
				stepColour = StepColour.Blue;
				break;
			case StepColour.Blue:
				gameObject.GetComponent<Renderer>().material = LightPurpleMat;
				stepColour = StepColour.LightPurple;
				break;
			case StepColour.LightPurple:
				gameObject.GetComponent<Renderer>().material = PurpleMat;
				stepColour = StepColour.Purple;
				break;
		}
	}

}
