/*
 * Declares a MonoBehaviour whose constructor and callbacks all have empty bodies.
 */
using UnityEngine;

public class Sprite : MonoBehaviour {

    public Sprite(){}
    
	void Start () {
	
	}
	
	void Update () {
	
	}
    

    void OnDrawGizmos()
    {
    }
}
