/*
 * A component with empty Start and Update, so attaching it causes no behaviour of its own.
 */
using UnityEngine;

public class MultiplayerRequest : MonoBehaviour
{
	void Start ()
    {
	    
	}
	
	void Update ()
    {
	
	}
}
