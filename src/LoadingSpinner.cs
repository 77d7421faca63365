/*
 * Animates a loading icon in nine fixed frames, one every 0.075 s, so a full turn takes 0.675 s.
 * Each frame sets an absolute z rotation, 40 degrees more than the frame before, and a small
 * offset from the world position saved in Start. Because offsets are applied to that saved
 * position and not added up, the icon never drifts.
 */
using UnityEngine;

public class LoadingSpinner : MonoBehaviour
{
    private float rotateTimer;
    private float rotatePosition;
    /// <summary>
    /// Captured once in Start; if the spinner is moved after that, each frame puts it back near the
    /// old spot.
    /// </summary>
    private Vector3 pos;

    void Start()
    {
        pos = transform.position;
    }

    void Update()
    {
        rotateTimer += Time.deltaTime;

        // The timer is set to zero, not reduced by 0.075, so leftover time is dropped and the
        // animation runs slower at low frame rates.
        if (rotateTimer >= 0.075f)
        {
            rotateTimer = 0;
            rotatePosition++;
        }

        // Wraps after frame 8, so the frame index only ever takes the values 0 to 8 when the
        // checks below run.
        if (rotatePosition == 9)
            rotatePosition = 0;

        if (rotatePosition == 0)
        {
            transform.rotation = Quaternion.Euler(0, 0, 0);
            // The small x offsets differ from frame to frame, so the icon's visual centre stays
            // steady while it turns.
            transform.position = new Vector3(pos.x + 0.012f, pos.y, pos.z);
        }
        if (rotatePosition == 1)
        {
            transform.rotation = Quaternion.Euler(0, 0, 40);
            transform.position = new Vector3(pos.x + 0.011f, pos.y, pos.z);
        }
        if (rotatePosition == 2)
        {
            transform.rotation = Quaternion.Euler(0, 0, 80);
            transform.position = new Vector3(pos.x + 0.012f, pos.y, pos.z);
        }
        if (rotatePosition == 3)
        {
            transform.rotation = Quaternion.Euler(0, 0, 120);
            transform.position = new Vector3(pos.x + 0.010f, pos.y, pos.z);
        }
        if (rotatePosition == 4)
        {
            transform.rotation = Quaternion.Euler(0, 0, 160);
            transform.position = new Vector3(pos.x + 0.008f, pos.y, pos.z);
        }
        if (rotatePosition == 5)
        {
            transform.rotation = Quaternion.Euler(0, 0, 200);
            transform.position = new Vector3(pos.x + 0.004f, pos.y, pos.z);
        }
        if (rotatePosition == 6)
        {
            transform.rotation = Quaternion.Euler(0, 0, 240);
            // The last three frames also lower the icon by 0.005 before frame 0 moves it back up.
            transform.position = new Vector3(pos.x + 0.005f, pos.y - 0.005f, pos.z);
        }
        if (rotatePosition == 7)
        {
            transform.rotation = Quaternion.Euler(0, 0, 280);
            transform.position = new Vector3(pos.x + 0.008f, pos.y - 0.005f, pos.z);
        }
        if (rotatePosition == 8)
        {
            transform.rotation = Quaternion.Euler(0, 0, 320);
            transform.position = new Vector3(pos.x + 0.011f, pos.y - 0.005f, pos.z);
        }
    }

}
