/*
 * Swings the object back and forth about one axis chosen by its flags, up to 40.2 degrees each
 * side, following sin(time × 2). One full swing therefore takes about 3.14 seconds.
 */
using System.Runtime.CompilerServices;
using VoxelBusters.NativePlugins;
using VoxelBusters.Utility;

public class EvtenoPendulum : UnityEngine.MonoBehaviour
{
    public bool left;
    public bool right;
    public bool forward;
    public bool back;
    private float speed = 2f;

    private void Start()
    {
    }

    private void Update()
    {
        // Flags are checked in the order back, forward, left, right, and the first true one wins;
        // with none set the rotation is left alone. Using Time.time keeps all pendulums on the
        // same axis in phase.
        if (back)
        {
            transform.localRotation = UnityEngine.Quaternion.AngleAxis(UnityEngine.Mathf.Sin(UnityEngine.Time.time * speed) * 40.2f, UnityEngine.Vector3.back);
        }
        else if (forward)
        {
            transform.localRotation = UnityEngine.Quaternion.AngleAxis(UnityEngine.Mathf.Sin(UnityEngine.Time.time * speed) * 40.2f, UnityEngine.Vector3.forward);
        }
        else if (left)
        {
            transform.localRotation = UnityEngine.Quaternion.AngleAxis(UnityEngine.Mathf.Sin(UnityEngine.Time.time * speed) * 40.2f, UnityEngine.Vector3.left);
        }
        else if (right)
        {
            transform.localRotation = UnityEngine.Quaternion.AngleAxis(UnityEngine.Mathf.Sin(UnityEngine.Time.time * speed) * 40.2f, UnityEngine.Vector3.right);
        }
    }
}
