/*
 * Clicking sends Next with false up the hierarchy and always reports the click as handled.
 */
using UnityEngine;

public class ClickableButtonNext : ClickableObject {
	
	public override bool Select() {
		SendMessageUpwards("Next", false);
		return true;
	}
}
