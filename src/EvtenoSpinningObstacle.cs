/*
 * Rotates the obstacle about its local up axis at 300 degrees per second, scaled by frame time.
 */
using UnityEngine;

public class EvtenoSpinningObstacle : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
        transform.Rotate(Vector3.up * 300f * Time.deltaTime);
    }
}
