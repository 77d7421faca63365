/*
 * Spins a pickup each frame by its type flag, checked in the order capsule, coin, wheel. Capsules
 * turn about world up at 50 degrees per second, coins and wheels about local forward at 50 and
 * 450, and anything else about local up at 50.
 */
using System.Runtime.CompilerServices;
using VoxelBusters.NativePlugins;
using VoxelBusters.Utility;

public class EvtenoPickup : UnityEngine.MonoBehaviour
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
            transform.Rotate(UnityEngine.Vector3.up * 50f * UnityEngine.Time.deltaTime, UnityEngine.Space.World);
        }
        else if (coin)
        {
            transform.Rotate(UnityEngine.Vector3.forward * 50f * UnityEngine.Time.deltaTime);
        }
        else if (wheel)
        {
            transform.Rotate(UnityEngine.Vector3.forward * 450f * UnityEngine.Time.deltaTime);
        }
        else
        {
            transform.Rotate(UnityEngine.Vector3.up * 50f * UnityEngine.Time.deltaTime);
        }
    }
}
