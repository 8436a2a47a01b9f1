using UnityEngine;
using System;

/// <summary>
/// After expiry this removes the logo's Start component. Before it, this object destroys itself.
/// </summary>
public class ExpireBeta : MonoBehaviour {

	// Use this for initialization
	void Start () {
		DateTime expireDate = new DateTime(2013, 5, 13); // YMD order
		GameObject logo = GameObject.Find("logo");
		if (DateTime.Now > expireDate) {
			// expire logic here, separate from beta so life goes on
            if (logo)
            {
				Start startup = logo.GetComponent<Start>();
				if(startup) {
					Destroy (startup);
				}
			}
		} else {
			Destroy (gameObject);
		}
	}
}
