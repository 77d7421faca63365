/*
 * Spins the fan about its local up axis at 200 degrees per second, independent of frame rate.
 */
using UnityEngine;

public class EvtenoFan : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
        transform.Rotate(Vector3.up * 200f * Time.deltaTime);
    }
}
