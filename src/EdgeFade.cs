/*
 * Each frame pins the object's x so its sprite sits inside the camera's left or right edge, picked
 * by the sign of its x scale, following its renderer's width.
 */
using UnityEngine;

public class EdgeFade : MonoBehaviour {

	public void Update () {
		this.transform.position = new Vector3 (Camera.main.orthographicSize * Camera.main.aspect * Mathf.Sign (this.transform.localScale.x) - this.renderer.bounds.extents.x * Mathf.Sign (this.transform.localScale.x), this.transform.position.y, this.transform.position.z);
	}
}
