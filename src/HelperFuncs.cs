using UnityEngine;


public class HelperFuncs 
{
    /// <summary>
    /// Input is clamped before remapping. Worked example: t = 0.25 gives 0.15625.
    /// </summary>
    public static float smoothstep (float min, float max, float input) 
    {
        input = Mathf.Clamp(input, 0.0f, 1.0f);
        float t = (input - min) / (max - min);
        return t * t * (3.0f - 2.0f * t);
    }
}
