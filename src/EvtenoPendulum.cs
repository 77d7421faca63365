/*
 * Swings the object back and forth about one axis chosen by its flags, up to 40.2 degrees each
 * side, following sin(time × 2). One full swing therefore takes about 3.14 seconds.
 */
using UnityEngine;

public class EvtenoPendulum : MonoBehaviour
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
            transform.localRotation = Quaternion.AngleAxis(Mathf.Sin(Time.time * speed) * 40.2f, Vector3.back);
        }
        else if (forward)
        {
            transform.localRotation = Quaternion.AngleAxis(Mathf.Sin(Time.time * speed) * 40.2f, Vector3.forward);
        }
        else if (left)
        {
            transform.localRotation = Quaternion.AngleAxis(Mathf.Sin(Time.time * speed) * 40.2f, Vector3.left);
        }
        else if (right)
        {
            transform.localRotation = Quaternion.AngleAxis(Mathf.Sin(Time.time * speed) * 40.2f, Vector3.right);
        }
    }
}
