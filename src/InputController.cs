using UnityEngine;

public sealed class InputController : MonoBehaviour
{
    public delegate void Click(Vector2 position, bool doubleTapped);
	public delegate void Look(Vector2 position);
	public delegate void Scroll(Vector2 delta);

	private enum State
	{
		//Original state
		None,
		//One finger down
		FingerDown,
		//Finger is up, but can be double tapped
		WaitForDoubleTap,
		//Double tapped wait for finger up
		DoubleTapped,
		//Finger changed state to looking
		Looking,
	}
	
	//Double clicking limit in seconds
	private static float DOUBLE_TAP_LIMIT = 0.12f;
	//Distance threshold for looking in pixels
	private static float LOOK_THRESHOLD_PIXELS = 40f;
	//Time threshold for looking in seconds
	private static float LOOK_THRESHOLD_TIME = 1f;

	//Listeners for input events
	private Click clickCallbacks;
	private Look lookCallbacks;
	private Scroll scrollCallbacks;

	private State state = State.None;
	
	//Timer for double tapping
	private float timer = 0;
	//Start position of the click
	private Vector2 startPos;
	private Vector2 curPos;

	//Add click event listeners
	public void AddClickListener(Click callback)
	{
		clickCallbacks += callback;
	}

	//Add looking event listeners
	public void AddLookListener(Look callback)
	{
		lookCallbacks += callback;
	}

	//Add scroll event listeners
	public void AddScrollListener(Scroll callback)
	{
		scrollCallbacks += callback;
	}

	//Remove click callback, do cleanup
	public void RemoveClickListener(Click callback)
	{
		clickCallbacks -= callback;
	}
	
	//Remove click callback, do cleanup
	public void RemoveLookListener(Look callback)
	{
		lookCallbacks -= callback;
	}
	
	//Remove click callback, do cleanup
	public void RemoveScrollListener(Scroll callback)
	{
		scrollCallbacks -= callback;
	}
	
	//Remove listeners
	public void OnDestroy()
	{
		clickCallbacks = null;
		lookCallbacks = null;
		scrollCallbacks = null;
	}
	
	// Use this for initialization
	public void Start ()
    {
	}
	
	// Update is called once per frame
	public void Update ()
    {
		//Count the timer for double tap check
		timer += Time.deltaTime;
		
		curPos = Input.mousePosition;
		
		if (Input.GetMouseButton(0) && state == State.None)
		{
			//Initialize for double tap
			timer = 0;
			//Take finger down flag
			state = State.FingerDown;
			//Take start position
			startPos = curPos;
		}
		else if (Input.GetMouseButton(0) && state == State.FingerDown)
		{
			//Finger is down and within threshold distane from start position?
			//Note: we have a detection problem on the fastest platform here, thus needed the timer as well
			if ((curPos - startPos).magnitude > LOOK_THRESHOLD_PIXELS || timer > LOOK_THRESHOLD_TIME)
			{
				//Looking
				state = State.Looking;
			}
			//else nothing to do
		}
		else if (!Input.GetMouseButton(0) && state == State.Looking)
		{
			//Finger up, just reset, no Click message is sent
			state = State.None;
		}
		else if (!Input.GetMouseButton(0) && state == State.FingerDown)
		{
			//Finger up, swtich state for double tap
			timer = 0;
			state = State.WaitForDoubleTap;
		}
		else if (!Input.GetMouseButton(0) && state == State.DoubleTapped)
		{
			//Double tap done, reset
			state = State.None;
		}
		else if (Input.GetMouseButton(0) && state == State.WaitForDoubleTap)
		{
			//Save time when met, reset for other click types as well
			state = State.DoubleTapped;
			//Send click message, doubleClick, current position
			clickCallbacks(curPos, true);
		}
		else if (state == State.Looking)
		{
			//Call looking callbacks every time
			lookCallbacks(curPos);
		}
		else if (state == State.WaitForDoubleTap && timer > DOUBLE_TAP_LIMIT)
		{
			//Counts only complete beats, thus it max reach 0.99 but not 1
			//Send click message, not doubleClick, current position
			state = State.None;
			clickCallbacks(startPos, false);
		}
		
		//Check if back button is pressed on Android and desktop platforms
		if (Application.platform == RuntimePlatform.Android || 
			Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor ||
			Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor)
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				DoBack();
			}
		}
	}
	
	//Do back and hide level at same time
	public void DoBack()
	{
		//Save on level exit!
		Camera.main.GetComponent<CameraController>().SaveHero();
		
		//Stop music
		Camera.main.GetComponent<MusicController>().StopMusic(string.Empty);
		
		//Stop all timers
		TriggerTimer[] timers = GameObject.Find("level").GetComponentsInChildren<TriggerTimer>();
		foreach (TriggerTimer timer in timers)
		{
			timer.SaveAndStop();
		}
		
		//Set chapters as scene to show first
		PersistentData.SetString("MenuScene", "chapters");
		//Go back to the menu
		Camera.main.GetComponent<LevelManager>().LoadNewLevel("game_start", false);
	}
}
