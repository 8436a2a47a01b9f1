using UnityEngine;

/// <summary>
/// Shrinks the object to 75% on phones.
/// </summary>
public class PhoneScale : MonoBehaviour
{
    const float scale = 0.75f;
    
    public void Start()
    {
        if(Game.DEVICE == Game.DeviceType.Phone)
        {
            transform.localScale = new Vector3(transform.localScale.x * scale, transform.localScale.y * scale, transform.localScale.z * scale);
        }        
    }
}
