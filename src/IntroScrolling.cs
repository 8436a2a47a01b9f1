using UnityEngine;

public class IntroScrolling : MonoBehaviour
{
	//Inspector
	public GameObject[] scrollingObjects;
	public float[] scrollingSpeed;

	private float[] initialPosX;
	private float leftMargin = 53f;
	private float offset = 150f;
	
	//Unloads references
	public void OnDestroy()
	{
		scrollingObjects = null;
	}

	// Use this for initialization
	void Start ()
	{
		//Create and save order
		initialPosX = new float[scrollingObjects.Length];
		int i=0;
		foreach (GameObject scrolledObject in scrollingObjects)
		{
			initialPosX[i++] = scrolledObject.transform.position.x;
		}
	}
	
	void FixedUpdate ()
	{
		int i=0;
		foreach (GameObject scrolledObject in scrollingObjects)
		{
			//Move once speed
			scrolledObject.transform.position = new Vector3(scrolledObject.transform.position.x + scrollingSpeed[i], scrolledObject.transform.position.y, scrolledObject.transform.position.z);
			//Is it out of bounds?
			if ( (scrolledObject.transform.position.x - scrolledObject.renderer.bounds.size.x/2) > leftMargin )
			{
				Debug.Log("Moving object left...");
				//If we need to, move it back to the left
				scrolledObject.transform.position = new Vector3(initialPosX[i] - (offset + scrolledObject.renderer.bounds.size.x/2), scrolledObject.transform.position.y, scrolledObject.transform.position.z);
			}
			i++;
		}
	}
}
