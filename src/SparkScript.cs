using UnityEngine;

public class SparkScript : MonoBehaviour {

	[System.NonSerialized]
	public Transform target;
	private CarWheelScript wheelScript;

// This script is used on the spark gameobjects that are used during drifting. It basically grabs the info of the target wheels parent
// script (CarWheelScript.cs) to get the position and rotation so it stays with the wheel at all time.

	void Update () {
	
		if(target)
		{
			if(!wheelScript)
				wheelScript = target.GetComponent(typeof(CarWheelScript)) as CarWheelScript;
			else
			{
				transform.position = target.GetComponent<CarWheelScript>().sparkPos;
				transform.rotation = target.GetComponent<CarWheelScript>().sparkRot;
			}
		}
	}
}
