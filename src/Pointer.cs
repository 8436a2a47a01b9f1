/*
 * Drives a fading marker: each fixed step maps fadeLevel through a smoothstep curve to the
 * material's _Opacity, then lowers fadeLevel by 0.02, and destroys the object once the opacity is
 * 0.05 or below. SetFade(false) holds it in IDLE, so it does not fade.
 */
using UnityEngine;

public class Pointer : MonoBehaviour
{
    enum State
    {
        FADING,
        IDLE
    }
    State state = State.FADING;
    float alpha = 1f;
    float fadeLevel = 1f;
        
	void Start () 
    {
        alpha = SmoothStep( 0.01f, 1f, fadeLevel);
        renderer.material.SetFloat("_Opacity", alpha);
	}
    
    /// <summary>
    /// A fadeLevel of 0.5 gives x ≈ 0.495 and an opacity of ≈ 0.49; a fadeLevel of 1 gives exactly
    /// 1.
    /// </summary>
    float SmoothStep( float min, float max, float input)
    {
        float x = (input - min) / (max - min);
        return ( 3f * x * x - 2f * x * x * x );
    }

	void FixedUpdate () 
    {
        if (state == State.FADING)
        {
            alpha = SmoothStep(0.01f, 1f, fadeLevel);
            fadeLevel -= 0.02f;
            if (alpha <= 0.05f)
            {
                alpha = 0f;
                Destroy(gameObject);
                state = State.IDLE;
            }
            renderer.material.SetFloat("_Opacity", alpha);
        }
	}
    
    public void SetOpacity( float amount )
    {
        fadeLevel = amount;
        alpha = SmoothStep(0.01f, 1f, fadeLevel);  	
    }
    
    public void SetFade( bool fading)
    {
        if(fading)
            state = State.FADING;
        else
            state = State.IDLE;
    }
    
    
}
