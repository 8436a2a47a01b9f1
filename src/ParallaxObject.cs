/*
 * Shifts the object horizontally against the main camera in proportion to its z: x is the start x
 * minus camera x times z over 100. With camera x 50 and z 20 the object sits 10 units left of its
 * start, and at z 0 it stays put.
 */
using UnityEngine;

public class ParallaxObject : MonoBehaviour
{
    private Vector3 origPos;
    private const float PARALLAX_DIVISOR = 100f;
    private const float PARALLAX_MIN_Z = -100f;

    void Awake()
    {
        origPos = transform.position;
    }

    public void OnDestroy()
    {
    }
    
    void Start ()
    {
    	
    }
    
    void Update ()
    {
        float camX = Camera.main.transform.position.x;
        float dist = transform.position.z;
        transform.position = new Vector3(origPos.x - (camX * dist / PARALLAX_DIVISOR), origPos.y, transform.position.z);
    }
    
}
