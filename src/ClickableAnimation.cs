/*
 * Plays the inspector-set frame range by itself: Play starts it, Update advances it while playing,
 * and Stop pauses it. A repeatCount of -1 only counts further down, never reaching zero, so
 * playback keeps going.
 */
using UnityEngine;

public class ClickableAnimation : Animation2D {
	public int startFrame;
	public int endFrame;
	public int FPS;
	protected bool isPlaying = false;
	public int repeatCount = -1;	// default to infinite
	
	public WrapMode wrapMode = WrapMode.Loop;
		

	protected override void Awake() {
		base.Awake();
	}

	protected override void Start() {
		base.Start();
	}
	
	private void Update() {
		if (isPlaying) {	
			UpdateAnimation(Time.deltaTime);
		}
	}
	
	public void Play() {
		if (startFrame != endFrame) {
			isPlaying = true;
			Play(startFrame, endFrame, FPS, repeatCount, wrapMode, new Animation2D.Animation2DDone(AnimationDone));	
		} else {
			// A single frame keeps isPlaying false, so Update never advances it.
			Play(startFrame, endFrame, 0, 1, wrapMode, new Animation2D.Animation2DDone(AnimationDone));	
		}
	}
	
	public void Stop() {
		isPlaying = false;
	}
	
	public void AnimationDone() {
	}
}
