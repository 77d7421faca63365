/*
 * Launches a vehicle when a collider named "frontcol" enters this trigger. After a 0.2-second wait
 * it applies an impulse explosion force to the rigidbody two parents above that collider, with
 * values chosen by VehicleNum. After another 0.2 seconds it marks target's VehicleParent as
 * crashing. The _in flag, set by the coroutine and cleared by OnTriggerExit, blocks new launches
 * until a collider leaves.
 */
using UnityEngine;
using System.Collections;

public class RocketJump : MonoBehaviour {

	/// <summary>
	/// Becomes true only after the first 0.2-second wait inside TriggerJump, so it does not block
	/// entries during that wait.
	/// </summary>
	private bool _in;
	public Transform target;
	private VehicleParent targetScript;
	/// <summary>
	/// Picks the force values in TriggerJump. Numbers without a branch, such as 1 or 4, apply no
	/// force, but they still wait and set crashing.
	/// </summary>
	public int VehicleNum;
	public ControlScript controlScript;

	void OnTriggerEnter (Collider otherCollider)
	{
		if(!_in && otherCollider.name == "frontcol")
		{
			StartCoroutine(TriggerJump(otherCollider));
		}
	}
    
	IEnumerator TriggerJump(Collider otherCollider)
	{
		yield return new WaitForSeconds(0.2f);
		_in = true;
		Debug.Log("Jumping Vehicle is: "+VehicleNum);
		if(VehicleNum == 0)
		{
			// The arguments are force, origin, radius, upwards modifier and mode. For VehicleNum 0
			// this is 60000 from the front collider's position within 10 units, and the large
			// upwards modifier of 50000 lifts the push.
			otherCollider.transform.parent.transform.parent.rigidbody.AddExplosionForce(60000, otherCollider.transform.position, 10, 50000, ForceMode.Impulse);
		}
		else if(VehicleNum == 2)
		{
			otherCollider.transform.parent.transform.parent.rigidbody.AddExplosionForce(25000, otherCollider.transform.position, 10, 50000, ForceMode.Impulse);
		}
		else if(VehicleNum == 3)
		{
			otherCollider.transform.parent.transform.parent.rigidbody.AddExplosionForce(12000, otherCollider.transform.position, 10, 50000, ForceMode.Impulse);
		}
		else if(VehicleNum == 5)
		{
			otherCollider.transform.parent.transform.parent.rigidbody.AddExplosionForce(85000, otherCollider.transform.position, 10, 50000, ForceMode.Impulse);
		}
		else if(VehicleNum == 6)
		{
			otherCollider.transform.parent.transform.parent.rigidbody.AddExplosionForce(45000, otherCollider.transform.position, 10, 50000, ForceMode.Impulse);
		}
		else if(VehicleNum == 7)
		{
			otherCollider.transform.parent.transform.parent.rigidbody.AddExplosionForce(225000, otherCollider.transform.position, 10, 60000, ForceMode.Impulse);
		}
		else if(VehicleNum == 11)
		{
			otherCollider.transform.parent.transform.parent.rigidbody.AddExplosionForce(600000, otherCollider.transform.position, 10, 25000, ForceMode.Impulse);
		}
		else if(VehicleNum == 13)
		{
			otherCollider.transform.parent.transform.parent.rigidbody.AddExplosionForce(45000, otherCollider.transform.position, 10, 50000, ForceMode.Impulse);
		}
        else if(VehicleNum == 14)
		{
			otherCollider.transform.parent.transform.parent.rigidbody.AddExplosionForce(50000, otherCollider.transform.position, 10, 50000, ForceMode.Impulse);
		}
		else if(VehicleNum == 16)
		{
			otherCollider.transform.parent.transform.parent.rigidbody.AddExplosionForce(90000, otherCollider.transform.position, 10, 25000, ForceMode.Impulse);
		}
		else if(VehicleNum == 17)
		{
			otherCollider.transform.parent.transform.parent.rigidbody.AddExplosionForce(60000, otherCollider.transform.position, 10, 50000, ForceMode.Impulse);
		}
		else if(VehicleNum == 18)
		{
			otherCollider.transform.parent.transform.parent.rigidbody.AddExplosionForce(25000, otherCollider.transform.position, 10, 50000, ForceMode.Impulse);
		}
		else if(VehicleNum == 19)
		{
			// Vehicles 19 and 20 use radius 5 instead of 10, so the force fades over a shorter
			// distance from the origin.
			otherCollider.transform.parent.transform.parent.rigidbody.AddExplosionForce(225000, otherCollider.transform.position, 5, 60000, ForceMode.Impulse);
		}
		else if(VehicleNum == 20)
		{
			otherCollider.transform.parent.transform.parent.rigidbody.AddExplosionForce(400000, otherCollider.transform.position, 5, 95000, ForceMode.Impulse);
		}
        else if(VehicleNum == 21)
		{
			otherCollider.transform.parent.transform.parent.rigidbody.AddExplosionForce(60000, otherCollider.transform.position, 10, 50000, ForceMode.Impulse);
		}
        else if(VehicleNum == 22)
		{
			otherCollider.transform.parent.transform.parent.rigidbody.AddExplosionForce(45000, otherCollider.transform.position, 10, 50000, ForceMode.Impulse);
		}
		
		yield return new WaitForSeconds(0.2f);
		if(target != null)
		{
		// The component is looked up by its string name; target must carry a VehicleParent for the
		// next line to work.
		targetScript = target.GetComponent("VehicleParent") as VehicleParent;
		targetScript.crashing = true;
		}
	}
	
	/// <summary>
	/// Clears the flag whichever collider leaves, not only "frontcol".
	/// </summary>
	void OnTriggerExit ()
	{
		_in = false;
	}
}
