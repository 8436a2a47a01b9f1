using UnityEngine;

public class ClickableDoor : ClickableWalkTo {
	public Object levelToLoad;
	public string levelName;
	public HeroController.Direction heroDirection;
	
	private LevelManager levelManager;
	
	public override void OnDestroy() {
		base.OnDestroy();
		levelToLoad = null;
		levelManager = null;
	}
	
	protected override void Start() {
		base.Start();
		type = ClickableType.door;
		GameObject camera = GameObject.Find("camera");
		if (camera != null) {
			levelManager = camera.GetComponent<LevelManager>();
		}
	}
	
	public override void DoAction() {
		// The door only opens when no inventory item is selected. Otherwise, a click with an item
		// selected brings the hero back from the exit to idle and falls through to the base action.
		bool doorOpen = (GameObject.Find("newcam/camera/buttons").GetComponent<ButtonsController>().GetSelectedItem() == null);
		
		if (doorOpen && levelManager) {
			// The listener is registered before the load starts so the base action runs at the
			// level change. ChangingLevel then removes the listener so it fires only once.
			levelManager.AddPreChangeListener(new LevelManager.PreChange(ChangingLevel));
			levelManager.LoadNewLevel(levelName, true);
		} else {
			heroController.Stop();
			base.DoAction();
		}
	}
	
	public void ChangingLevel() {
		levelManager.RemovePreChangeListener(new LevelManager.PreChange(ChangingLevel));
		base.DoAction();
	}
}
