/*
 * Pause button: after the base click handling it calls DoBack on whichever input controller is on
 * the main camera, trying InputController first.
 */
using UnityEngine;

public class ClickablePauseButton : ClickableObject
{
	protected override void Start()
	{
		base.Start();
	}
	
	public override bool Select()
	{
		base.Select();
		
		if(Camera.main.GetComponent<InputController>()) 
		{
			Camera.main.GetComponent<InputController>().DoBack();
		}
		else if(Camera.main.GetComponent<MenuInputController>()) 
		{
			Camera.main.GetComponent<MenuInputController>().DoBack();
		}
		
		return false;
	}
}
