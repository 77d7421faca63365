/*
 * Starts loading scene 1 in the background as soon as this object starts. Meanwhile, Update steps
 * a loading label through fixed messages by elapsed time, not by real load progress.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using VoxelBusters.NativePlugins;
using VoxelBusters.Utility;

public class EvtenoPreloading : UnityEngine.MonoBehaviour
{
    private float loadingTimer;

    private IEnumerator Start()
    {
        UnityEngine.AsyncOperation async = UnityEngine.Application.LoadLevelAsync(1);
        yield return async;
        UnityEngine.Debug.Log("Loading complete");
    }

    private void Update()
    {
        loadingTimer += UnityEngine.Time.deltaTime;

        // Looked up every frame through the "NGUI"-tagged object and its Loading/LoadingText
        // children; if any of them is missing, this throws.
        UILabel LoadingLabel = UnityEngine.GameObject.FindGameObjectWithTag("NGUI").transform.Find("Loading").transform.Find("LoadingText").GetComponent<UILabel>();

        // Later thresholds overwrite earlier ones in the same frame; at 3.4 seconds, for example,
        // the label ends on "Loading Obstacles". Before 1 second the label keeps its scene text.
        if (loadingTimer >= 1)
        {
            LoadingLabel.text = "Loading Textures";
        }

        if (loadingTimer >= 2)
        {
            LoadingLabel.text = "Loading Vehicles";
        }

        if (loadingTimer >= 3)
        {
            LoadingLabel.text = "Loading Obstacles";
        }

        if (loadingTimer >= 4)
        {
            LoadingLabel.text = "Loading Items";
        }

        if (loadingTimer >= 5)
        {
            LoadingLabel.text = "Final Loading";
        }
    }
}
