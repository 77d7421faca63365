/*
 * Removes the explosion once its particle system's duration plus start lifetime has passed, so the
 * last emitted particles finish; without a particle system the object stays.
 */
using System;
using System.Runtime.CompilerServices;
using VoxelBusters.NativePlugins;
using VoxelBusters.Utility;

public class EvtenoExplosion : UnityEngine.MonoBehaviour
{
    private void Start()
    {
        if (gameObject.particleSystem)
        {
            UnityEngine.Object.Destroy(gameObject, gameObject.particleSystem.duration + gameObject.particleSystem.startLifetime);
        }
    }

    private void Update()
    {
    }
}
