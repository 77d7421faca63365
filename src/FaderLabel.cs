/*
 * Keeps a label fully opaque for four seconds after each enable, fades its alpha over about one
 * second, then deactivates its object.
 */
using UnityEngine;

public class FaderLabel : MonoBehaviour 
{	
	public UILabel faderText;
	float faderTimer  = 4;

	void Start () 
	{
		faderTimer = 4;
		faderText.alpha = 1;
	}

	void OnEnable () 
	{
		faderTimer = 4;
		faderText.alpha = 1;
	}

	void Update () 
	{
		if (faderTimer > 0) 
		{
			faderTimer -= Time.deltaTime;
		}
		else if (faderText.alpha > 0) 
		{
			faderText.alpha -= Time.deltaTime;
		}
		else 
		{
			this.gameObject.SetActive(false);
		}
	}
}
