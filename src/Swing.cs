/*
 * Bobs an object up and down and rocks it around a center object, both as sine waves applied to
 * the pose captured on its first Update. reset puts that captured pose back.
 */
using UnityEngine;

public class Swing : MonoBehaviour {
	public float intensity;
	public float rotateIntensity;
	public float speed;
	public float rotateSpeed;
	public GameObject center;

	Vector3 pos;
	Quaternion r;
	
	Vector3 centerLocal;
	
	bool start = false;
	// Update is called once per frame
	void Update () {
		if (!start) {
			pos = transform.localPosition;
			r = transform.localRotation;
			// The center is stored in the object's local space, so the pivot moves with the
			// object.
			centerLocal = transform.InverseTransformPoint (center.transform.position);
			start = true;
		} else {
			// The phase depends on the world x*y, so copies at different places move out of step.
			transform.localPosition = pos + Vector3.up * Mathf.Sin (Time.time * speed + transform.position.x*transform.position.y)*intensity;
			// The rotation is restored before RotateAround, so each frame's angle replaces the
			// last one instead of adding to it.
			transform.localRotation = r;
			transform.RotateAround (transform.TransformPoint (centerLocal), Vector3.forward, Mathf.Sin (Time.time * rotateSpeed + transform.position.x*transform.position.y)*rotateIntensity);
		}
	}
	
	public void reset () {
		if (start) {
			transform.localPosition = pos;
			transform.localRotation = r;
		}
	}
}
