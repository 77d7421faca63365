/*
 * Flies a tank shell forward and deletes it after lifeTimerMax seconds. On hitting anything but a
 * tank, the camera or a player car, it pushes that object's rigidbody, spawns the explosion prefab
 * and destroys itself.
 */
using UnityEngine;

public class EvtenoBullet : MonoBehaviour
{
    public float colliderTimer;
    public float colliderTimerMax = 0.00001f;
    public float lifeTimer;
    public float lifeTimerMax = 2f;
    public Vector3 oldPosition;
    public GameObject explosion;

    private void Start()
    {
        collider.enabled = true;
    }

    private void Update()
    {
        if (lifeTimer < lifeTimerMax)
        {
            lifeTimer += Time.deltaTime;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void OnTriggerEnter(Collider otherCollider)
    {
        if (otherCollider.transform.tag == "Tank" || otherCollider.transform.tag == "MainCamera" || otherCollider.transform.tag == "PlayerCar") 
        {
            return;
        }

        if (otherCollider.rigidbody) 
        {
            otherCollider.transform.rigidbody.AddExplosionForce(6000f, oldPosition, 2f, 0f, ForceMode.Impulse);
        }

        Instantiate(explosion, transform.position, transform.rotation);

        Destroy(gameObject);
    }

    private void FixedUpdate()
    {
        // Position before this step's move, used as the explosion origin so the push points away
        // from the shell's path.
        oldPosition = transform.position;

        // Moves only here, 76 units a second along local forward: 1.52 units a 0.02 s step.
        transform.Translate(Vector3.forward * (Time.deltaTime * 76f));
    }
}
