/*
 * Moves the level camera sideways to follow the hero, clamped so the view stays over the
 * background, and saves or restores the hero's place. Start has LevelManager load the saved level
 * or else the start level. FixedUpdate first looks for the hero, then eases the camera toward a
 * point weighted toward the hero's destination. On phones, Awake lowers the camera and shrinks its
 * view while leaving its children where they were.
 */
using UnityEngine;

[RequireComponent(typeof(LevelManager))]
public class CameraController : MonoBehaviour {
	const float LEVEL_CAMERA_Y_OFFSET_PHONE = 4.8f;
	const float LEVEL_CAMERA_SIZE_OFFSET_PHONE = -8.0f;
	
	public Object startLevel;
	public string		startLevelName;
	public float 		cameraMaxSpeed = 0.25f;
	private GameObject	target;
	private HeroController	heroController;
	private float		cameraBound;
	
	
	private void Awake() {
		if (Game.DEVICE == Game.DeviceType.Phone) {
			Transform containerTransform = transform.parent;
			// The parent moves down and the children move back up by the same amount, so only this
			// object ends up lower.
			containerTransform.position = new Vector3(containerTransform.position.x, containerTransform.position.y - LEVEL_CAMERA_Y_OFFSET_PHONE, containerTransform.position.z);
			Camera.main.orthographicSize = Camera.main.orthographicSize + LEVEL_CAMERA_SIZE_OFFSET_PHONE;
			foreach (Transform child in transform) {
				child.transform.position = new Vector3(child.transform.position.x, child.transform.position.y + LEVEL_CAMERA_Y_OFFSET_PHONE, child.transform.position.z);
			}
		}
	}
	
	public void OnDestroy() {
		startLevel = null;
		target = null;
		heroController = null;
	}
	
	private void Start () {
		string persistLevel = PersistentData.GetString("CurrentLevel");
		float persistPosition = PersistentData.GetFloat("PlayerPos");
		float persistHeight = PersistentData.GetFloat("PlayerHeight");
		bool persistIsFacingRight = (PersistentData.GetInt("PlayerIsFacingRight") == 1);
		if (persistLevel != string.Empty) {
			// A saved x of exactly 0 counts as no position, and the level loads without a
			// placement.
			if (persistPosition != 0.0f) {
				GetComponent<LevelManager>().LoadNewLevel(persistLevel, persistPosition, persistHeight, persistIsFacingRight);
				GetComponent<LevelManager>().LoadNewLevelDelayed();
			} else {
				GetComponent<LevelManager>().LoadNewLevel(persistLevel, true);
			}
		} else {
			GetComponent<LevelManager>().LoadNewLevel(startLevelName, true);
		}		
	}
	
	private void FixedUpdate () {
		if (target) {
			// update cameraBounds
			GameObject bg = GameObject.FindWithTag("BACKGROUND");
			if (bg) {
				// The bound is the background half-width minus the camera half-width, so the view
				// edge stops at the background edge.
				cameraBound = bg.renderer.bounds.extents.x - Camera.main.orthographicSize * Camera.main.aspect;
				if (cameraBound < 0.0f) {
					cameraBound = 0.0f;	// high def renderer is linked to background
				}
			} else {
				return;
			}
			// The aim point is a quarter of the hero's position plus three quarters of its
			// destination. For example, a hero at 0 heading to 8, with the camera at 0, gives 6,
			// then 6/60 = 0.1 per step, under the 0.25 cap.
			float charDiff = (target.transform.position.x + heroController.GetDestination().x*3) / 4 - transform.position.x;
			charDiff /= 60; // if camera not jumping to player's position, then here
			charDiff = Mathf.Max(Mathf.Min(charDiff, cameraMaxSpeed), -cameraMaxSpeed);
			Vector3 newPosition = new Vector3(Mathf.Clamp(transform.position.x + charDiff, -cameraBound, cameraBound), transform.position.y, transform.position.z);
			transform.position = newPosition;
		} else {
			// Until an object named hero with a HeroController exists, the camera holds still.
			target = GameObject.Find("hero");	// update target
			if (target) {
				heroController = target.GetComponent<HeroController>();
				if (!heroController) {
					target = null;
				}
			}
		}
	}
	
	public void Scroll(float x) {
	}
	
	public void SetFollowHeroState() {
	}
	
	public void SetPosition(float x) {
		// Uses the bound last computed in FixedUpdate, which is 0 until a background has been
		// seen.
		transform.position = new Vector3(Mathf.Clamp(x, -cameraBound, cameraBound), transform.position.y, transform.position.z);
	}

	public void Flash() {
		if (Game.DEVICE == Game.DeviceType.Phone) {
			animation.Play("CameraWarp_phone");
		} else {
			animation.Play("CameraWarp");
		}
	}
	
	public void SaveHero() {
		if (target) {
			PersistentData.SetFloat("PlayerPos", target.transform.position.x);
			PersistentData.SetFloat("PlayerHeight", target.transform.position.y);
			// A positive x scale is saved as facing right.
			PersistentData.SetInt("PlayerIsFacingRight", (target.transform.localScale.x > 0) ? 1 : 0);
		}
	}
	
	public void OnApplicationQuit() {
		SaveHero();
	}

	public void OnApplicationPause() {
		SaveHero();
	}
}
