/*
 * Draws the text asset's contents in each GUI pass as a white, word-wrapped label in a fixed 700
 * by 400 rectangle, using the assigned font.
 */
using UnityEngine;

public class DisplayText : MonoBehaviour {
	public TextAsset textAsset;
	public Font myFont;

	public void OnDestroy() {
		textAsset = null;
		myFont = null;
	}

	void Start()
	{
	}
	
	public void OnGUI() {
		GUIStyle textStyle = new GUIStyle();
		textStyle.font = myFont;
		textStyle.normal.textColor = Color.white;
		textStyle.wordWrap = true;
		GUI.Label(new Rect(100, 100, 700, 400), textAsset.text, textStyle);
	}
}
