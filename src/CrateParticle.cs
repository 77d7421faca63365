using UnityEngine;

public class CrateParticle : MonoBehaviour 
{
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		transform.eulerAngles = new Vector3 (0, 0, 0);
	}
}
