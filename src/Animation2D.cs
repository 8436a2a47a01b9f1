/*
 * Plays frame ranges from a sprite sheet of numHorizontalTiles by numVerticalTiles tiles by moving
 * the material's texture offset. A subclass calls Play to set the range, rate, repeat count and
 * wrap mode, then feeds frame time into UpdateAnimation. UpdateAnimation steps the frames and
 * fires the done callback when the repeats run out. Awake reads the main texture's size, so the
 * renderer needs a textured material by then.
 */
using UnityEngine;

public class Animation2D : MonoBehaviour {
	public int numHorizontalTiles = 1;
	public int numVerticalTiles = 1;
	private float elapsedTime;
	private int first;
	private int last;
	private float frameTime = 1;
	private int count = 1;
	private float speed = 1;
	private int direction = 1;
	private WrapMode mode;
	private int curFrame;
	private bool isAnimPlaying = false;
	protected Vector2 size;
	protected Vector2 scale;
	protected Vector2 halfPixel;
	
	private Animation2DDone animation2DDoneCallback;
	public delegate void Animation2DDone();
	
	protected virtual void Awake() {
		size = new Vector2(1f/numHorizontalTiles, 1f/numVerticalTiles);
		
		// Half a texel in UV units: the offset moves in by it and the scale shrinks by twice it,
		// so sampling stays inside the tile instead of reaching its neighbours.
		halfPixel = new Vector2(0.50f / renderer.sharedMaterial.mainTexture.width, 0.50f / renderer.sharedMaterial.mainTexture.height);
		scale = new Vector2(size.x-halfPixel.x*2, size.y-halfPixel.y*2);
	}
	
	public virtual void OnDestroy() {
		animation2DDoneCallback = null;
	}
	
	protected virtual void Start() {
		UpdateAnimation(0f);
	}
	
	protected void UpdateAnimation(float dt) {
		if (direction == 0) return;
		elapsedTime += dt;
		// A large dt steps several frames at once; direction 0 marks a finished animation and
		// stops all stepping.
		while (elapsedTime > frameTime) {
			elapsedTime -= frameTime;
			
			// Default mode wraps from last back to first: with first 0 and last 3, frame 3 becomes
			// -1 and the step below makes it 0. PingPong spends a repeat each time it returns to
			// first. Other modes, such as Loop, never wrap here, and curFrame keeps growing.
			if ( (curFrame == last && mode == WrapMode.Default) || (curFrame == first && mode == WrapMode.PingPong) ) {
				count--;
				if (count == 0) {
					direction = 0;
					if (animation2DDoneCallback != null)
						animation2DDoneCallback();
					return;
				} else if (first == last)
					curFrame -= direction;
				else if (mode == WrapMode.PingPong)
					direction = -direction;
				else if (mode == WrapMode.Default)
					curFrame -= (last+1) - first;
			} else if (curFrame == last && mode == WrapMode.PingPong)
				direction = -direction;
			
			curFrame += direction;
		}
		
		// On a 4x2 sheet, frame 5 gives column 1 and row 1 by integer division, and the row wraps
		// by the row count. Row 0 is the top of the texture because UV v grows upward.
		float x = curFrame % numHorizontalTiles;
		float y = curFrame / numHorizontalTiles;
		
	    y = y % numVerticalTiles;
		
		Vector2 offset = new Vector2(x*size.x + halfPixel.x, 1f-size.y - (y*size.y - halfPixel.y));
		
		// The offset goes on this renderer's own material so objects sharing a material can show
		// different frames; the scale is the same for all.
		renderer.material.SetTextureOffset("_MainTex", offset);
		renderer.sharedMaterial.SetTextureScale ("_MainTex", scale);
	}
	
	protected void Play(int firstFrame, int lastFrame, float fps, int repeatCount, WrapMode wrapMode, Animation2DDone callback = null) {
		isAnimPlaying = true;
		animation2DDoneCallback = callback;
		
		elapsedTime = 0.0f;
		first = firstFrame;
		last = lastFrame;
		speed = fps;
		count = repeatCount;
		direction = first < last ? 1 : -1;
		mode = wrapMode;
		curFrame = first;
		frameTime = 1f / speed;
		// PingPong starts pointing backwards, so the first step, taken at first, flips it forward;
		// that pass uses up one repeat, hence the extra count.
		if (mode == WrapMode.PingPong) {
			direction = -direction;
			count++;
		}
	}
	
	public int GetCurrentFrame() {
		return curFrame;
	}
	
	public void OnDrawGizmos () {
		// When not playing, previews the top-left tile on the shared material.
		if (!isAnimPlaying && enabled == true) {
			int frame = 0;
			int row = 0;
			// draw frame preview on editor
			if (renderer &&
				renderer.sharedMaterial &&
				renderer.sharedMaterial.mainTexture) {
				
				halfPixel = new Vector2(0.50f / renderer.sharedMaterial.mainTexture.width, 0.50f / renderer.sharedMaterial.mainTexture.height);
				
				size = new Vector2 (1f / numHorizontalTiles, 1f / numVerticalTiles);
				
				Vector2 offset = new Vector2(frame*size.x + halfPixel.x, 1f-size.y - (row*size.y - halfPixel.y));
				
				Vector2 realScale = new Vector2(size.x-halfPixel.x*2, size.y-halfPixel.y*2);
				renderer.sharedMaterial.SetTextureOffset ("_MainTex", offset);
				renderer.sharedMaterial.SetTextureScale ("_MainTex", realScale);
			}
		}
	}
}
