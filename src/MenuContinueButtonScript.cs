using UnityEngine;

//Kill this button if game hasn't been started for at leat once
public class MenuContinueButtonScript : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		if (!PlayerPrefs.HasKey("CurrentLevel"))
		{
			Destroy(this.gameObject);
		}
	}
}
