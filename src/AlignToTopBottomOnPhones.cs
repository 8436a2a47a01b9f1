/*
 * On phones only, sets this object's y each frame to the main camera's top or bottom edge moved
 * distFromEdge inward, keeping x and z.
 */
using UnityEngine;

public class AlignToTopBottomOnPhones : MonoBehaviour {
	public float distFromEdge;
	public enum Edge {
		Top = 1,
		Bottom = -1
	}
	public Edge edge = Edge.Top;
	
	// Update is called once per frame
	public void Update () {
		if(Game.DEVICE == Game.DeviceType.Phone) {
			transform.position = new Vector3(
				transform.position.x,
				Camera.main.orthographicSize * (float)edge - distFromEdge * (float)edge + Camera.main.transform.position.y,
				transform.position.z
			);
		}
	}
}
