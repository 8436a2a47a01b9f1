using UnityEngine;

public class KeepFixed : MonoBehaviour
{
	private float offset; // The distant from "zero" of the main camera at start

	public void Start ()
	{
		// Initial world x is read as the distance from the camera, which assumes the camera starts
		// at zero.
		offset = transform.position.x;
	}

	public void Update ()
	{
		if(Camera.main != null) {
			float cameraX = Camera.main.transform.position.x;
			transform.position = new Vector3 (cameraX + offset, transform.position.y, transform.position.z);
		}
	}
}
