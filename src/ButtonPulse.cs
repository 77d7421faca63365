/*
 * Pulses a button's default colour back and forth between its colour at Start and pulseColour.
 */
using UnityEngine;

public class ButtonPulse : MonoBehaviour {

    public UIButton button;

	private Color startingColour;
    public Color pulseColour = new Color(0.54f, 0, 0.54f);
    
    private float timer;
    private bool defaultColour = true;

    public float pulseTimer = 1.2f;

	// Use this for initialization
	void Start () {
        startingColour = button.defaultColor;
	}
	
	// Update is called once per frame
	void Update () {
        if (defaultColour)
            button.defaultColor = Color.Lerp(startingColour, pulseColour, timer);
        else
            button.defaultColor = Color.Lerp(pulseColour, startingColour, timer);

        // timer climbs by pulseTimer per second, so at 1.2 each one-way fade takes about 0.83
        // seconds before the direction flips.
        timer += Time.deltaTime * pulseTimer;

        if (timer >= 1f)
        {
            timer = 0;
            defaultColour = !defaultColour;
        }
	}
}
