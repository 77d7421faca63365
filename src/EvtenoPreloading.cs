/*
 * Starts loading scene 1 in the background as soon as this object starts. Meanwhile, Update steps
 * a loading label through fixed messages by elapsed time, not by real load progress.
 */
using System.Collections;
using UnityEngine;

public class EvtenoPreloading : MonoBehaviour
{
    private float loadingTimer;

    private IEnumerator Start()
    {
        yield return Application.LoadLevelAsync(1);
        Debug.Log("Loading complete");
    }

    private void Update()
    {
        loadingTimer += Time.deltaTime;

        // Looked up every frame through the "NGUI"-tagged object and its Loading/LoadingText
        // children; if any of them is missing, this throws.
        UILabel loadingLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("Loading").transform.Find("LoadingText").GetComponent<UILabel>();

        // Later thresholds overwrite earlier ones in the same frame; at 3.4 seconds, for example,
        // the label ends on "Loading Obstacles". Before 1 second the label keeps its scene text.
        if (loadingTimer >= 1)
        {
            loadingLabel.text = "Loading Textures";
        }

        if (loadingTimer >= 2)
        {
            loadingLabel.text = "Loading Vehicles";
        }

        if (loadingTimer >= 3)
        {
            loadingLabel.text = "Loading Obstacles";
        }

        if (loadingTimer >= 4)
        {
            loadingLabel.text = "Loading Items";
        }

        if (loadingTimer >= 5)
        {
            loadingLabel.text = "Final Loading";
        }
    }
}
