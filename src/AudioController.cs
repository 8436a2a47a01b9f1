/*
 * Sets an AudioSource's volume from the time period reported by the main camera's WarpController
 * and from the screen fade, and runs delayed repeats and restarts. The object's layer decides
 * which periods a sound is heard in. SetVolume rewrites volume only when the period changes, while
 * Fading applies each fade step directly. A looping clip with a positive repeatDelay is switched
 * to single plays, and Update restarts it after each gap.
 */
using UnityEngine;

public class AudioController : MonoBehaviour {

	public enum SoundStartType {
		RESTART,
		CONTINUE_BASED_ON_ELAPSED_TIME,
	};
	
	[SerializeField] float repeatDelay;
	[SerializeField] SoundStartType startingType;
	
	private float defaultVolume;
	private bool isLooping;
	private float repeatTime;
	private WarpController warp;
	private WarpController.GameTime volumeSetFor;
	private bool inFuture = true;
	private bool inPast = true;
	private float fade = 1.0f;
	

  	public void Awake() {
		if (audio.clip == null) {
			// no audio clip in source, destroy audio source to save cpu and destroy AudioController
			Destroy(audio);
			Destroy(this);
			return;
		}
		warp = Camera.main.GetComponent<WarpController>();
		
		// Layer 0 plays in both periods, layer 8 only in PAST and layer 9 only in FUTURE; any
		// other layer is silent in both.
		inPast = (gameObject.layer == 0 || gameObject.layer == 8);
		inFuture = (gameObject.layer == 0 || gameObject.layer == 9);
				
		defaultVolume = audio.volume;
		isLooping = audio.loop;
		if (isLooping && repeatDelay > 0.0f) {
			audio.loop = false;
			// The first restart comes once the clip has played through; later ones wait for the
			// clip length plus repeatDelay.
			repeatTime = audio.clip.length;
		}
		// if background music, sync up to current game time
		if (tag == "BACKGROUND") {
			// Example: a 10 s clip at pitch 1 with 25 s elapsed gives 2 full loops and a start
			// point of 5 s.
			float curTime = Time.time * audio.pitch;
			int loops = (int)(curTime / audio.clip.length);
			float curSoundTime = curTime - (loops * audio.clip.length);
			if (startingType == SoundStartType.CONTINUE_BASED_ON_ELAPSED_TIME) {
				// curSoundTime already includes the pitch factor.
				audio.time = curSoundTime;
			}
			audio.Play();
		}
	}
	
	// Use this for initialization
	public void Start () {
		if (warp != null) {
			// volumeSetFor starts as the opposite of the current period, so the first SetVolume
			// sees a change and applies the volume.
			volumeSetFor = WarpController.GameTime.PAST;
			if (warp.GetGameTime() == WarpController.GameTime.PAST) {
				volumeSetFor = WarpController.GameTime.FUTURE;		
			}
			SetVolume();
		}	
		GameObject fadeObj = GameObject.Find("fade");
		if (fadeObj) {
			FadeController fadeController = fadeObj.GetComponent<FadeController>();
			if (fadeController) {
				fadeController.AddFadeChangeListener(new FadeController.FadeChange(Fading));
			} else {
				Debug.Log("Could not find FadeController component on fade object");
			}
		}
	}
	
	public void OnDestroy() {
		warp = null;
		GameObject fadeObj = GameObject.Find("fade");
		if (fadeObj) {
			FadeController fadeController = fadeObj.GetComponent<FadeController>();
			if (fadeController) {
				// A new delegate for the same instance and method compares equal, so this removes
				// the listener added in Start.
				fadeController.RemoveFadeChangeListener(new FadeController.FadeChange(Fading));
			} else {
				Debug.Log("Could not find FadeController component on fade object");
			}
		}
	}

	// Update is called once per frame
	public void Update () {
		SetVolume();
		repeatTime -= Time.deltaTime;
		// A stopped sound stays off until Play turns its source back on.
		if (isLooping && repeatTime <= 0.0f && repeatDelay > 0.0f) {
			repeatTime = audio.clip.length + repeatDelay;			
			if (audio.enabled) {
				audio.Play();
			}
		}
	}
	
	public void Fading(float percent) {
		// A percent of 0 keeps full volume and 1 silences; with no WarpController only the fade
		// applies.
		fade = 1.0f - percent;
		if (warp == null || ((warp.GetGameTime() == WarpController.GameTime.FUTURE) && inFuture) || ((warp.GetGameTime() == WarpController.GameTime.PAST) && inPast)) {
			audio.volume = defaultVolume * fade;
		} else {
			audio.volume = 0.0f;
		}
	}
	
	public void PlayOneShotSound() {
		audio.PlayOneShot(audio.clip);		
	}
	public void Play(bool isLoading = false) {
		// never play non-looping audio on load
		if (!isLoading || isLooping) {
			audio.enabled = true;
			if (startingType == SoundStartType.CONTINUE_BASED_ON_ELAPSED_TIME) {
				audio.time = Time.time % audio.clip.length;	// resume from wherever level music is up to
			}
			audio.Play();
		}
	}
	
	public void Stop() {
		audio.Stop();
		audio.enabled = false;
	}
	
	/// <summary>
	/// Between period switches nothing is written here, so the level set by Fading stands.
	/// </summary>
	private void SetVolume() {
		if (warp == null) {
			return;
		}		
		if (volumeSetFor == WarpController.GameTime.PAST && warp.GetGameTime() == WarpController.GameTime.FUTURE) {
			volumeSetFor = WarpController.GameTime.FUTURE;
			
			if (inFuture) {
				audio.volume = defaultVolume * fade;
			} else {
				audio.volume = 0.0f;
			}
		} else if (volumeSetFor == WarpController.GameTime.FUTURE && warp.GetGameTime() == WarpController.GameTime.PAST) {
			volumeSetFor = WarpController.GameTime.PAST;
			
			if (inPast) {
				audio.volume = defaultVolume * fade;
			} else {
				audio.volume = 0.0f;
			}
		}
	}
}
