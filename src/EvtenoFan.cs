/*
 * Spins the fan about its local up axis at 200 degrees per second, independent of frame rate.
 */
using System.Runtime.CompilerServices;
using VoxelBusters.NativePlugins;
using VoxelBusters.Utility;

public class EvtenoFan : UnityEngine.MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
        transform.Rotate(UnityEngine.Vector3.up * 200f * UnityEngine.Time.deltaTime);
    }
}
