/*
 * Rotates the obstacle about its local up axis at 300 degrees per second, scaled by frame time.
 */
using System.Runtime.CompilerServices;
using VoxelBusters.NativePlugins;
using VoxelBusters.Utility;

public class EvtenoSpinningObstacle : UnityEngine.MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
        transform.Rotate(UnityEngine.Vector3.up * 300f * UnityEngine.Time.deltaTime);
    }
}
