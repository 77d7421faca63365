/*
 * Flies a tank shell forward and deletes it after lifeTimerMax seconds. On hitting anything but a
 * tank, the camera or a player car, it pushes that object's rigidbody, spawns the explosion prefab
 * and destroys itself.
 */
using System;
using System.Runtime.CompilerServices;
using VoxelBusters.NativePlugins;
using VoxelBusters.Utility;

public class EvtenoBullet : UnityEngine.MonoBehaviour
{
    public float colliderTimer;
    public float colliderTimerMax = 0.00001f;
    public float lifeTimer;
    public float lifeTimerMax = 2f;
    public UnityEngine.Vector3 oldPosition;
    public UnityEngine.GameObject explosion;

    private void Start()
    {
        collider.enabled = true;
    }

    private void Update()
    {
        if (lifeTimer < lifeTimerMax)
        {
            lifeTimer += UnityEngine.Time.deltaTime;
        }
        else
        {
            UnityEngine.Object.Destroy(gameObject);
        }
    }

    private void OnTriggerEnter(UnityEngine.Collider otherCollider)
    {
        if (otherCollider.transform.tag == "Tank" || otherCollider.transform.tag == "MainCamera" || otherCollider.transform.tag == "PlayerCar") 
        {
            return;
        }

        if (otherCollider.rigidbody) 
        {
            otherCollider.transform.rigidbody.AddExplosionForce(6000f, oldPosition, 2f, 0f, UnityEngine.ForceMode.Impulse);
        }

        UnityEngine.Object.Instantiate(explosion, transform.position, transform.rotation);

        UnityEngine.Object.Destroy(gameObject);
    }

    private void FixedUpdate()
    {
        // Position before this step's move, used as the explosion origin so the push points away
        // from the shell's path.
        oldPosition = transform.position;

        // Moves only here, 76 units a second along local forward: 1.52 units a 0.02 s step.
        transform.Translate(UnityEngine.Vector3.forward * (UnityEngine.Time.deltaTime * 76f));
    }
}
