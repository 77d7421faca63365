/*
 * Spins a pickup each frame by its type flag, checked in the order capsule, coin, wheel. Capsules
 * turn about world up at 50 degrees per second, coins and wheels about local forward at 50 and
 * 450, and anything else about local up at 50.
 */
using UnityEngine;

public class EvtenoPickup : MonoBehaviour
{
    public bool capsule;
    public bool coin;
    public bool wheel;

    private void Start()
    {
    }

    private void Update()
    {
        if (capsule)
        {
            transform.Rotate(Vector3.up * 50f * Time.deltaTime, Space.World);
        }
        else if (coin)
        {
            transform.Rotate(Vector3.forward * 50f * Time.deltaTime);
        }
        else if (wheel)
        {
            transform.Rotate(Vector3.forward * 450f * Time.deltaTime);
        }
        else
        {
            transform.Rotate(Vector3.up * 50f * Time.deltaTime);
        }
    }
}
