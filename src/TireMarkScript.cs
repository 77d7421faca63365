using UnityEngine;

public class TireMarkScript : MonoBehaviour {

	[System.NonSerialized]
	public bool done;
	private float timer;
	private Color[] col;
	private float alph = 1;
	private float delta;
	public bool isSmooth;
	public Texture2D smoothTexture;
	public Material rimMaterial;
	private MeshFilter meshFil;
	
// This script is applied to each of the individual tire mark strip gameobjects.
// This script removes the tire mark automatically base on an alpha "countdown" once it is done and a specified time has passed (tireMarkTime found in ControlScript.cs)

	void Start () {
		
		timer = ControlScript.tireMarkTime;
		meshFil = GetComponent("MeshFilter") as MeshFilter;
		if(isSmooth)
		{
			renderer.material.mainTexture = smoothTexture;
		}
	}
	
	void Update () {
		
		delta = ControlScript.delta;
		if(done)
		{
			timer -= delta;
		}
		
		if(timer <= 0)
		{
			alph = 0;
			col = new Color[meshFil.mesh.colors.Length];
			
			col = meshFil.mesh.colors;
			for(int a = 0; a < col.Length; a++)
			{
				col[a].a -= Mathf.Max (0.002f, 0.001f*delta);
				if(col[a].a > alph)
				{
					alph = col[a].a;
				}
			}
			meshFil.mesh.colors = col;
		}
		
		if(alph <= 0 && done)
		{
			Destroy(gameObject);
		}
	}
}
