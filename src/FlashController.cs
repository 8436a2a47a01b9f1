/*
 * Shows a white flash that fades out. Flash plays the attached audio and shows the renderer at
 * full white. Each physics step then multiplies alpha by 0.95, and after about 135 steps it
 * reaches 0.001 and the renderer is hidden.
 */
using UnityEngine;

public class FlashController : MonoBehaviour 
{
	private enum FlashState { idle, flashing };
	private FlashState flashState = FlashState.idle;
	
	Color curColor = new Color(1.0f, 1.0f, 1.0f, 0.0f);

	// Use this for initialization
	void Start() 
	{
		flashState = FlashState.idle;
		GetComponent<Renderer>().enabled = false;
	}
	
	// Update is called once per frame
	void FixedUpdate() 
	{
		if(flashState == FlashState.flashing)
		{
			curColor.a *= 0.95f;
			GetComponent<Renderer>().material.color = curColor;
			if(curColor.a <= 0.001) 
			{
				flashState = FlashState.idle;
				GetComponent<Renderer>().enabled = false;
			}
		}
	}
	
	private void Flash() 
	{
		flashState = FlashState.flashing;
		curColor = Color.white;
		GetComponent<AudioSource>().Play();
		GetComponent<Renderer>().enabled = true;
	}
}
