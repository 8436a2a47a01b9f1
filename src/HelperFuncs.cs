using UnityEngine;


public class HelperFuncs 
{
    /// <summary>
    /// Input is remapped from min..max, then clamped to 0..1. Worked example: t = 0.25 gives 0.15625.
    /// </summary>
    public static float smoothstep (float min, float max, float input) 
    {
        float t = Mathf.Clamp((input - min) / (max - min), 0.0f, 1.0f);
        return t * t * (3.0f - 2.0f * t);
    }
}
