/*
 * Fades this renderer's material alpha in and out and tells listeners. Fade starts a rise at 1 per
 * second; at full alpha it turns into a fall at 0.4 per second, with both shaped by smoothstep.
 * Start calls FadeAway, so the object begins opaque and clears over about 2.5 seconds. Child 0 is
 * scaled to 1 when a fade starts and to 0 once alpha drops below colliderDisablePercentage.
 */
using UnityEngine;

public class FadeController : MonoBehaviour 
{
	public enum State { FADING_IN, FADING_AWAY, IDLE };

	private State state = State.IDLE;
	
	public float colliderDisablePercentage = 0.5f;
	private bool colliderDisabled = true;
	
	private Color curColor = new Color(0.0f, 0.0f, 0.0f, 1.0f);
	
	public delegate void FadeDone();
	public delegate void FadeChange(float percent);
	
	private FadeDone fadeDoneCallbacks;
	private FadeChange fadeChangeCallbacks;
	
	private float fadePercentage;
	
	public void AddFadeDoneListener(FadeDone callback) 
	{
		fadeDoneCallbacks += callback;
	}
	
	public void RemoveFadeDoneListener(FadeDone callback) 
	{
		fadeDoneCallbacks -= callback;
	}
	
	public void AddFadeChangeListener(FadeChange callback) 
	{
		fadeChangeCallbacks += callback;
	}
	
	public void RemoveFadeChangeListener(FadeChange callback) 
	{
		fadeChangeCallbacks -= callback;
	}
	
	void Awake() 
	{
	}
	
	public void OnDestroy() {
		fadeDoneCallbacks = null;
		fadeChangeCallbacks = null;
	}

	void Start()
	{
		FadeAway();
	}
	
	void Update() 
	{
		if(state == State.IDLE) 
		{
			return;
		}
		if(state == State.FADING_IN) 
		{
			fadePercentage += 1.0f * Time.deltaTime;
			curColor.a = Mathf.Clamp(HelperFuncs.smoothstep(0.01f, 1.0f, fadePercentage), 0.0f, 1.0f);
			
			if(fadeChangeCallbacks != null) 
			{
				fadeChangeCallbacks(curColor.a);	
			}
			
			// Done listeners fire when the fade-in reaches full alpha, just as it switches to
			// fading away, not when the fade ends.
			if(curColor.a == 1.0f) 
			{
				state = State.FADING_AWAY;
				if(fadeDoneCallbacks != null) 
				{
					fadeDoneCallbacks();	
				}
			}
		} 		
		else if(state == State.FADING_AWAY) 
		{
			fadePercentage -= 0.4f * Time.deltaTime;
			curColor.a = Mathf.Clamp(HelperFuncs.smoothstep(0.01f, 1.0f, fadePercentage), 0.0f, 1.0f);
			
			// Below 0.001 alpha the fade ends: the renderer is hidden and Update returns early
			// from then on.
			if(curColor.a < 0.001f) 
			{
				curColor.a = 0.0f;
				state = State.IDLE;
				GetComponent<Renderer>().enabled = false;
			} 
			
			if(fadeChangeCallbacks != null) 
			{
				fadeChangeCallbacks(curColor.a);	
			}
			
			if(!colliderDisabled && curColor.a < colliderDisablePercentage) 
			{
				transform.GetChild(0).localScale = new Vector3(0,0,0);
				colliderDisabled = true;
			}
		}
		
		GetComponent<Renderer>().material.color = curColor;
	}
	
	public void Fade() 
	{
		// A call while already fading in is ignored. From idle or mid fade-away it fades back in
		// from the current percentage.
		if(state == State.IDLE || state == State.FADING_AWAY) 
		{
			transform.GetChild(0).localScale = new Vector3(1,1,1);
			colliderDisabled = false;
			state = State.FADING_IN;
            GetComponent<Renderer>().material.color = curColor;
			GetComponent<Renderer>().enabled = true;
		}
	}
	
	public void FadeAway() 
	{

		Fade();	

		fadePercentage = 1.0f;
		curColor.a = 1.0f;
		state = State.FADING_AWAY;
	}
}
