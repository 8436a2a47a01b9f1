/*
 * Moves the sprite right at a constant speed, and once it has passed the right edge of the camera
 * view, jumps it left by a whole number of tiles so it loops.
 */
using UnityEngine;

public class ScrollingSprite : MonoBehaviour {

	public float scrollingSpeed = 5.0f;
	public int numTilesToJump = 4;

	private float offset;
	
	void Start () {
		// Each tile counts as 51.1 units, so the default of 4 tiles makes a jump of 204.4.
		offset = numTilesToJump * 51.1f;
	}
	
	void Update () {
		transform.Translate(Vector3.right * scrollingSpeed * Time.deltaTime);
		// The jump happens only once the sprite's left edge has passed the right edge of the
		// camera view, so the sprite is fully off screen when it moves.
		if(transform.position.x - renderer.bounds.extents.x > Camera.main.orthographicSize * Camera.main.aspect) {
			transform.Translate(Vector3.right * -offset);
		}
	}
}
