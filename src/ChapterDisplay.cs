/*
 * Shows a chapter number and title as two text meshes pinned near the camera's right edge for five
 * seconds after activation. It then records itself as DISABLED and fades out through the base
 * class. The number comes from description and the title from the first comment for this object's
 * name, and both texts take the base class's fadeAlpha every frame.
 */
using UnityEngine;

public class ChapterDisplay : ClickableObject {
	const float DISPLAY_DURATION = 5.0f;
	private float timeLeft;
	private GameObject title;
	private GameObject number;
	
	protected override void Awake() {
		type = ClickableType.chapterText;
		base.Awake();
	}
	
	public override void OnDestroy() {
		base.OnDestroy();
		title = null;
		number = null;
	}
	
	protected override void Start () {
		// Children named title and number must exist, because later steps use them without checks.
		foreach (Transform child in transform) {
			if (child.gameObject.name == "title") {
				title = child.gameObject;
			} else if (child.gameObject.name == "number") {
				number = child.gameObject;
			}
		}
		base.Start();
		number.GetComponent<TextMesh>().text = description;
		title.GetComponent<TextMesh>().text = comments.GetComment(name, 0).Trim();
		if (disabled) {
			number.renderer.enabled = false;
			title.renderer.enabled = false;
		}
	}
	
	protected override void Update () {
		base.Update();
		
		if (!disabled) {
			timeLeft -= Time.deltaTime;
			if (timeLeft <= 0.0f) {
				// display is done!
				PersistentData.SetState(name, PersistentData.State.DISABLED);
				Deactivate(false);
			}
		}
		UpdateTextFields();
	}
	
	protected override void Activate(bool isLoading = false) {
		base.Activate(isLoading);
		timeLeft = DISPLAY_DURATION;
		number.renderer.enabled = true;
		title.renderer.enabled = true;
		UpdateTextFields();
	}
	
	protected override void Deactivate(bool isLoading = false) {
		base.Deactivate(isLoading);
	}
	
	protected override void DeactivateDone() {
		base.DeactivateDone();
		number.renderer.enabled = false;
		title.renderer.enabled = false;
	}
	
	protected void UpdateTextFields() {
		Color color = number.renderer.material.color;
		number.renderer.material.color = new Color(color.r,color.g,color.b,fadeAlpha);
		color = title.renderer.material.color;
		title.renderer.material.color = new Color(color.r,color.g,color.b,fadeAlpha);
		// Places x at 94% of the camera half-width to the right of the camera centre.
		transform.position = new Vector3(Camera.main.orthographicSize * Camera.main.aspect * 0.94f + Camera.main.transform.position.x, transform.position.y, transform.position.z);
	}
}
