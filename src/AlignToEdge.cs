/*
 * Each frame moves the object's x to a set distance in from one horizontal edge of the main
 * orthographic camera's view, so it follows the camera.
 */
using UnityEngine;

public class AlignToEdge : MonoBehaviour
{
	public enum Edge { Left = 1, Right = -1 }

	public float distFromEdge;
	public Edge edge = Edge.Left;

	public void Update ()
	{
		// The Edge value acts as a sign: 1 gives cameraX + halfWidth - distFromEdge, and -1 gives
		// cameraX - halfWidth + distFromEdge.
		transform.position = new Vector3 (Camera.main.orthographicSize * Camera.main.aspect * ((int)edge) - distFromEdge * ((int)edge) + Camera.main.transform.position.x, transform.position.y, transform.position.z);
	}
}
