/*
 * Scrolls the main texture vertically by elapsed time times scrollSpeed; at 0.5, the offset
 * reaches 1 after 2 seconds.
 */
using UnityEngine;

public class TextureScroll : MonoBehaviour {
	public Renderer rend;
	public float scrollSpeed = 0.5f;
	
	void Start() {
		rend = GetComponent<Renderer>();
	}
	
	void Update() {
		float offset = Time.time * scrollSpeed;
		rend.material.SetTextureOffset ("_MainTex", new Vector2(0, offset));
	}
}
