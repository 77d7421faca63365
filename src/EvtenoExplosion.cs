/*
 * Removes the explosion once its particle system's duration plus start lifetime has passed, so the
 * last emitted particles finish; without a particle system the object stays.
 */
using UnityEngine;

public class EvtenoExplosion : MonoBehaviour
{
    private void Start()
    {
        if (gameObject.particleSystem)
        {
            Destroy(gameObject, gameObject.particleSystem.duration + gameObject.particleSystem.startLifetime);
        }
    }

    private void Update()
    {
    }
}
