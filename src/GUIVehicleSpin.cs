/*
 * Turns the object around the up axis by a fixed small negative angle each physics step, so the
 * spin rate follows the fixed timestep rather than the frame rate.
 */
using UnityEngine;

public class GUIVehicleSpin : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void FixedUpdate()
    {
        transform.RotateAround(Vector3.up, -0.01f);
    }
}
