using UnityEngine;

public class KillOnAndroid : MonoBehaviour
{
	// Use this for initialization
	public void Awake ()
	{
      if (Application.platform == RuntimePlatform.Android)
	  {
	  		//Only for testing normal code with new observation code. Through build settings: Android only players use mono
	  		Destroy(this.gameObject);
	  }
	}
}
