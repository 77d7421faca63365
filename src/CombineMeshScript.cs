/*
 * At Start, merges every active child mesh into one new mesh on this object, baking each child's
 * transform relative to this object, and deactivates the source objects.
 */
using UnityEngine;

[RequireComponent(typeof (MeshRenderer))]
[RequireComponent(typeof (MeshFilter))]

public class CombineMeshScript : MonoBehaviour 
{
	void Start ()
	{
		MeshFilter[] meshFilters = GetComponentsInChildren<MeshFilter>();
		CombineInstance[] combine = new CombineInstance[meshFilters.Length];
		for(int i = 0; i < meshFilters.Length; i++)
		{
			combine[i].mesh = meshFilters[i].sharedMesh;

			combine[i].transform = transform.worldToLocalMatrix * meshFilters[i].transform.localToWorldMatrix;
			meshFilters[i].gameObject.SetActive(false);
		}
		transform.GetComponent<MeshFilter>().mesh = new Mesh();
		transform.GetComponent<MeshFilter>().mesh.CombineMeshes(combine);
		// GetComponentsInChildren also returns this object's own MeshFilter, so the loop
		// deactivates this object too; this line turns it back on to show the combined mesh.
		transform.gameObject.SetActive(true);
	}

}
