/*
 * Holds up to seven inventory items in a compact array under this transform, laid out right to
 * left from the camera's right edge, and tracks one selected index. Item names are saved as a '|'
 * joined string after adds, removals and renames, and are reloaded in Start. Removal takes two
 * steps. RemoveItem starts an item's removal and saves, and RemoveDone, registered as each item's
 * anim-done listener, compacts the array and fixes the selection. FixedUpdate eases every item
 * toward its slot, so shifted items slide into place.
 */
using UnityEngine;

public class ButtonsController : MonoBehaviour {
	private static int MAX_ITEMS = 7;
	private static float ITEM_WIDTH = 0.64f;
	private static float ITEM_SPACING = 0.16f;
	
	public GameObject inventoryPrefab;
	private static float POSITION_Z_OFFSET = 0.0f;
	
	private int numItems = 0;
	private InventoryItem[] items = new InventoryItem[MAX_ITEMS];
	private int selectedItem = -1;
	
	public void OnDestroy() {
		inventoryPrefab = null;
		items = null;
	}
	
	// Use this for initialization
	private void Start () {
		// These fields are static, so the phone sizes hold for this instance and any later one.
		if (Game.DEVICE == Game.DeviceType.Phone) {
			ITEM_WIDTH = 0.48f;
			ITEM_SPACING = 0.15f;
			POSITION_Z_OFFSET = -1.2f;
		}
	
		// A saved string such as "a|b|" splits into "a", "b" and a trailing empty name, which is
		// skipped; loading neither saves nor logs.
		string[] loadItems = PersistentData.GetString("InventoryItems").Split(new char[] {'|'});
		foreach (string itemName in loadItems) {
			if (itemName != string.Empty) {
				AddItem(itemName, true);
			}
		}
	}

	public void AddItem(string itemName, bool isLoading = false) {
		if (!isLoading) {
			Tracker.LogEvent("game", "puzzle", "pickup " + itemName);
		}
		if (numItems >= MAX_ITEMS) {
			Debug.LogError("Too many items in inventory!");
			return;
		}
		// Adding a name that is already held replaces the old item. Select finds the item (after
		// clearing the selection, so it cannot toggle it off), and RemoveDone takes it out of the
		// array before it is destroyed.
		Select(string.Empty);
		Select(itemName);
		if (selectedItem != -1) {
			InventoryItem oldItem = items[selectedItem];
			RemoveDone(itemName);
			
			GameObject.Destroy(oldItem.gameObject);
		}

		// Camera half-width, converted into this transform's local units.
		float cameraWidth = Camera.main.orthographicSize * Camera.main.aspect;
		cameraWidth = cameraWidth / transform.localScale.x;
		GameObject item = (GameObject)Object.Instantiate(inventoryPrefab);
		items[numItems] = item.GetComponent<InventoryItem>();
		items[numItems].transform.localScale = new Vector3(ITEM_WIDTH * 2, ITEM_WIDTH * 2, 1.0f);
		items[numItems].transform.parent = transform;
		// Slot i sits at cameraWidth - W/2 - S/2 - i(W+S): with W 0.64 and S 0.16, slot 0 is 0.4
		// in from the edge and each next slot is 0.8 further left.
		items[numItems].transform.localPosition = new Vector3(cameraWidth-ITEM_WIDTH/2 - ITEM_SPACING/2 - numItems*(ITEM_WIDTH+ITEM_SPACING), 0.1f,POSITION_Z_OFFSET);
		items[numItems].AddClickListener(new InventoryItem.Click(Select));
		items[numItems].AddAnimDoneListener(new InventoryItem.AnimDone(RemoveDone));
		items[numItems].name = itemName;
		items[numItems].Highlight(2);
		numItems++;
		if (!isLoading) {
			SaveState();
		}
	}
	
	public void RemoveItem(string itemName) {
		Tracker.LogEvent("game", "puzzle", "use " + itemName);
		for (int i = 0; i < numItems; i++) {
			if (items[i].name == itemName) {
				items[i].Remove();
				if (i == selectedItem) {
					// deselect item
					Select(string.Empty);
				}
				SaveState();
				return;
			}
		}
		Debug.LogError("Item " + itemName + " not found in ButtonController");
	}
		
	public void RemoveDone(string itemName) {
		// MAX_ITEMS is an out-of-range marker for "not found"; if several items share the name,
		// the last one is removed.
		int killItem = MAX_ITEMS;
		for (int i = 0; i < numItems; i++) {
			if (items[i].name == itemName) {
				killItem = i;
			}	
		}
		if (killItem == MAX_ITEMS) {
			Debug.LogError("Item " + itemName + " cannot be removed, it is not found in ButtonController");
			return;
		}
		
		if (killItem == selectedItem) {
			// deselect item
			Select(string.Empty);
		} else if (killItem < selectedItem) {
			selectedItem--;
		}
		
		items[killItem].RemoveClickListener(new InventoryItem.Click(Select));
		items[killItem].RemoveAnimDoneListener(new InventoryItem.AnimDone(RemoveDone));
		
		for (int i = killItem; i < numItems-1; i++) {
			items[i] = items[i+1];
		}
		numItems--;
		items[numItems] = null;
	}
	
	public void Select(string itemName) {
		// Choosing the item that is already selected turns the selection off; a name matching
		// nothing, such as the empty string, clears it.
		for (int i = 0; i < numItems; i++) {
			if (items[i].name == itemName) {
				if (selectedItem > -1) {
					items[selectedItem].Dehighlight();
				}
				if (selectedItem == i) {
					selectedItem = -1;
				} else {
					selectedItem = i;
					items[i].Highlight(-1);
				}			
				return;
			}
		}
		if (selectedItem > -1) {
			items[selectedItem].Dehighlight();
		}
		selectedItem = -1;
	}
	
	private void FixedUpdate() {
		// slide items to correct position
		float cameraWidth = Camera.main.orthographicSize * Camera.main.aspect;
		cameraWidth = cameraWidth / transform.localScale.x;
		for (int i = 0; i < numItems; i++) {
			InventoryItem curItem = items[i];
			// Moves 10% of the remaining way to the slot's x each physics step, leaving y and z as
			// they are.
			curItem.transform.localPosition = curItem.transform.localPosition * 0.9f + new Vector3(cameraWidth-ITEM_WIDTH/2 - ITEM_SPACING/2 - i*(ITEM_WIDTH+ITEM_SPACING), curItem.transform.localPosition.y, curItem.transform.localPosition.z) * 0.1f;
		}
	}
	
	public InventoryItem GetSelectedItem() {
		if (selectedItem > -1) {
			return items[selectedItem];			
		}
		return null;
	}
	
	public void Enable(string baseName, bool enable) {
		for (int i = 0; i < numItems; i++) {
			if (items[i].name == baseName + "_on" && !enable) {
				Tracker.LogEvent("game", "puzzle", "use " + baseName + "_on");
				Tracker.LogEvent("game", "puzzle", "pickup " + baseName + "_off");
				items[i].Rename(baseName + "_off");
			} else if (items[i].name == baseName + "_off" && enable) {
				Tracker.LogEvent("game", "puzzle", "use " + baseName + "_off");
				Tracker.LogEvent("game", "puzzle", "pickup " + baseName + "_on");
				items[i].Rename(baseName + "_on");
			}
		}
		
		SaveState();
	}
	
	public void Pulsate(string objName) {
		for (int i = 0; i < numItems; i++) {
			if (items[i].name == objName) {
				items[i].Pulsate();
			}
		}
	}
	
	private void SaveState() {
		string itemNames = string.Empty;
		for (int i = 0; i < numItems; i++) {
			// Items being removed are left out, so a save between RemoveItem and RemoveDone
			// already drops them.
			if (!items[i].IsDying()) {
				itemNames += items[i].name + "|";
			}
		}
		PersistentData.SetString("InventoryItems", itemNames);
	}
}
