/*
 * Turns pointer input on the main camera into game actions. Start registers Click, LookAround and
 * Scroll with the camera's InputController, and on desktop platforms it creates a cursor sprite
 * that Update keeps under the mouse. Clicks and hovers cast a ray from the pointer. A hit on a
 * ClickableObject goes to that object, other hits send the hero walking, and a hit on
 * coverCollider is ignored. FindHero must run before such clicks, since heroController is only
 * assigned there.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraInput : MonoBehaviour {
	public AudioClip	soundClick;
	public AudioClip	soundInteract;
	private const float RayLength = 1000.0f;
	
	private int 		layerMask;
	private GameObject	hero;
	private HeroController	heroController;
	private ButtonsController	buttonController;
	public GameObject	pointer;
	public GameObject 	pointerDouble;
	private GameObject 	tracker;
	
	public void OnDestroy() {
		soundClick = null;
		soundInteract = null;
		hero = null;
		heroController = null;
		buttonController = null;
	}
	
	private void Start () {
		GameObject buttonGameObject = GameObject.Find("buttons");
		if (buttonGameObject == null) {
			Debug.LogError("buttons not found");
		}
		buttonController = buttonGameObject.GetComponent<ButtonsController>();
		if (buttonController == null) {
			Debug.LogError("ButtonController not found");
		}
		// Everything except layer 9; the same mask first serves for rendering and for the
		// raycasts, but SetLayerMask later changes only the raycast mask.
		layerMask = (1 << 9);
		layerMask = ~layerMask;	// turn off first person layer
		Camera.main.cullingMask = layerMask;

		// only show cursor in the editor and on PC/Mac
		if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor) {
			tracker = (GameObject) Object.Instantiate(pointer);
			tracker.GetComponent<Pointer>().SetFade(false);
			tracker.GetComponent<Pointer>().SetOpacity(0.5f);
		}
			
		InputController inputController = Camera.main.GetComponent<InputController>();
		
		inputController.AddClickListener(new InputController.Click(Click));
		inputController.AddLookListener(new InputController.Look(LookAround));
		inputController.AddScrollListener(new InputController.Scroll(Scroll));
	}

	public void Update() {
		// hack to make cursor
		if (tracker != null) {
			Vector3 position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			tracker.transform.position = new Vector3(position.x, position.y, 90.0f);
		}
	}
	
	public void FindHero() {
		hero = GameObject.Find("hero");
		heroController = hero.GetComponent<HeroController>();
	}
	
	public void SetLayerMask(int mask) {
		layerMask = mask;
	}
	
	public void LookAround(Vector2 position) {
		// Each hover clears the dialog's action message before the raycast, whatever the ray hits.
		GameObject.Find("camera/dialog").GetComponent<DialogController>().SetActionMessage(string.Empty);
		Ray ray = Camera.main.ScreenPointToRay(position);
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, RayLength, layerMask)) {
			GameObject colliderObject = hit.collider.gameObject;
			if (colliderObject.name == "coverCollider") {
				return;
			}			
			if (colliderObject != null) {
				ClickableObject clickable = colliderObject.GetComponent<ClickableObject>();
				if (clickable != null) {
					clickable.Scroll(position);
				}
			}
		}		
	}
	
	public void Scroll(Vector2 delta) {
		// Subtracting the world point of the screen origin turns a screen-space delta into a world
		// distance; the camera target moves opposite the drag.
		Vector3 oldPos = Camera.main.ScreenToWorldPoint(new Vector2(0.0f, 0.0f));
		Vector3 newPos = Camera.main.ScreenToWorldPoint(delta);
		GetComponent<CameraController>().Scroll(Camera.main.transform.position.x - (newPos - oldPos).x);
	}
	
	public void Click(Vector2 position, bool doubleClicked) {
		Vector3 clickyPos = Camera.main.ScreenToWorldPoint(position);
		GameObject clicky = null;
		if (doubleClicked) {
			clicky = (GameObject) Object.Instantiate(pointerDouble);
		} else {
			clicky = (GameObject) Object.Instantiate(pointer);
		}
		// The click marker appears even when the ray hits nothing.
		clicky.transform.position = new Vector3(clickyPos.x, clickyPos.y, 90.0f);
		Ray ray = Camera.main.ScreenPointToRay(position);
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, RayLength, layerMask)) {
			GameObject colliderObject = hit.collider.gameObject;			
			if (colliderObject != null) {
				if (colliderObject.name == "coverCollider") {
					return;
				}
				ClickableObject clickable = colliderObject.GetComponent<ClickableObject>();
				if (clickable == null) {
					// GetPoint(0) is the ray's origin, which carries the clicked x; a double click
					// asks for running.
					heroController.SetDestination(ray.GetPoint(0.0f).x, null, doubleClicked);			
					buttonController.Select(string.Empty);
				} else {
					heroController.SetRunning(doubleClicked);
					// Sound plays only when the object accepts the selection; inventory items get
					// the click sound and every other clickable gets the interact sound.
					if (clickable.Select()) {
						if (clickable.GetClickableType() == ClickableObject.ClickableType.inventoryItem) {
							audio.PlayOneShot(soundClick);
						} else {
							audio.PlayOneShot(soundInteract);
						}
					}
				}
			}
		}
	}	
}
