/*
 * Blinks a label by fading its alpha up and down at one unit per second and counting each full
 * fade-out. After four blinks, about eight seconds, it hides its object; Setup resets this
 * whenever the object wakes, is enabled or starts.
 */
using UnityEngine;

public class BonusDropLabel : MonoBehaviour {

    private bool fading;
    public UILabel textLabel;

	private int blinkCounter;

	// Use this for initialization
	void Start () {
		Setup();
	}
	
	// Update is called once per frame
	void Update () {
		if( fading )
		{
			textLabel.alpha = textLabel.alpha - Time.deltaTime;
			if( textLabel.alpha <= 0.0f )
			{
				fading = false;
				textLabel.alpha = 0.0f;
				blinkCounter++;
			}
		}
		else
		{	
			textLabel.alpha = textLabel.alpha + Time.deltaTime;
			if( textLabel.alpha >= 1.0f )
			{
				fading = true;
				textLabel.alpha = 1.0f;
			}
		}

		if( blinkCounter >= 4 )
			gameObject.SetActive(false);
	}

	void Awake()
	{
		Setup();
	}

	void OnEnable()
	{
		Setup();
	}

	void Setup() {
		textLabel.alpha = 0.0f;
		fading = false;

		blinkCounter = 0;
	}
}
