/*
 * Each frame, scrolls the material's _NormalTex offset by speed*m and its _MainTex offset by
 * speed*m2 per second.
 */
using UnityEngine;

public class Water : MonoBehaviour {

	public Vector2 speed;
	public float m;
	public float m2;

	void Update () {
		// Renderer.material returns this renderer's own material instance, so other objects'
		// offsets are not shifted.
		Material mat = GetComponent<MeshRenderer> ().material;
		Vector2 t = mat.GetTextureOffset ("_NormalTex");
		mat.SetTextureOffset ("_NormalTex", t + speed*m*Time.deltaTime);
		t = mat.GetTextureOffset ("_MainTex");
		mat.SetTextureOffset ("_MainTex", t + speed*m2*Time.deltaTime);
		GetComponent<MeshRenderer> ().material = mat;
	}
}
