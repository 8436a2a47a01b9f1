using UnityEngine;

//This class mostly emulates a structure to store a level settings in the scene
//One of these class instances should be attached to an empty scene object named level
//The application will search for the objects name 'level' and load additional sounds from it
//Thus we can store transient objects and play sounds that do not belong to a specific level.
//This way we can launch scenes additively, don't need to load new levels on each click and set start positions on clicks.
//Also this will reduce memory usage and allows a final version without load screen flashing.

public class LevelAmbience : MonoBehaviour
{
	//Levels have a sound of the current game time, the other game time
	public AudioClip ambiencePast;
	public AudioClip ambienceFuture;
	
	public void OnDestroy()
	{
		ambienceFuture = null;
		ambiencePast = null;
	}
}
