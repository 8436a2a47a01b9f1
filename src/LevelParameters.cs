using UnityEngine;

//This class mostly emulates a structure to store a level settings in the scene

public class LevelParameters : MonoBehaviour
{
	//For sounds
	public AudioClip footstepPast;
	public AudioClip footstepFuture;

	//Shadow color alpha value for past and future
	public float heroShadowFuture;
	public float heroShadowPast = 0.5f;
	
	public void OnDestroy()
	{
		footstepPast = null;
		footstepFuture = null;
	}
}
