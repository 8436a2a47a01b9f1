using System;
using UnityEngine;


// Child of Animation2D that deals with animating the character, using an AnimationType enum 
//   to set the clips that should be shown, the Animation2D functionality pauses the current 
//   animation, and loads a new one.

[RequireComponent (typeof (AudioSource))]
public class HeroAnimation : Animation2D
{	
	// ------------------------------------------------------------------------
    // Delegate used to inform the caller a special animation animation has 
    //  just completed
	public delegate void HeroAnimationDone ();
		
    // This is set when calling SetAnimation and will be called when an animation
    //   has finished, it must take no arguments and return void.
    private HeroAnimationDone heroAnimationDoneCallback;	
	
	
	// ------------------------------------------------------------------------
    // Enum for the available animations that the character can perform, all of
    //   which correlate to the Sheet structs below.
	public enum AnimationType
    {
        IDLE,
        WALK,
        RUN,
        PICKUP_LOW,
		PICKUP_DRAWER,
		PICKUP_CARD,
        PICKUP_MEDIUM_LOW,
        PICKUP_MEDIUM,
        PICKUP_HIGH,
        LOOK_LOW,
        LOOK_MEDIUM,
        LOOK_HIGH,
		TALK,
		WARP,
        /// <summary>
        /// WALK_START and RUN_START are what SetAnimation stores while a start clip plays.
        /// AnimationDone reads them to pick the loop that follows.
        /// </summary>
        WALK_START,
        RUN_START,
        RETURN_TO_IDLE,
        EXIT_LOW,
    };

    // ------------------------------------------------------------------------
    // Stores the texture sheet and animation parameters for a given animation
    [Serializable]
    public class Sheet
    {
		// Frame that animation starts on
        public int startFrame;
		// Frame that animation ends on
        public int endFrame;
		// Animation speed in frames/second around 60fps seems reasonable
        public int speed;
		// The texture sheet containing the animation
        public Texture texture;
		// Number of tiles along the x axis (of the entire animation sheet)
        public int numHorizontalTiles;
		// Number of tiles along the y axis (of the entire animation sheet)
        public int numVerticalTiles;
		// Array of frames that are to play footstep noises
        public int[] footstepFrames;
    }		
	
	
    // ------------------------------------------------------------------------
	// The 'sheets' store pertinent animations info (sprite sheets and which frames 
	//   to parse, frame rate etc)
    public Sheet idle;
    public Sheet talk;
    public Sheet warp;
    public Sheet lookLow;
    public Sheet lookLowReturn;
    public Sheet lookMiddle;
    public Sheet lookMiddleReturn;
    public Sheet lookHigh;
    public Sheet lookHighReturn;
	public Sheet walkStart;
	public Sheet walk;
	public Sheet walkEnd;
    public Sheet runStart;
    public Sheet run;
    public Sheet runEnd;
    public Sheet pickupLow;
    public Sheet pickupLowReturn;
    public Sheet pickupDrawer;
    public Sheet pickupDrawerReturn;
    public Sheet pickupCard;
    public Sheet pickupCardReturn;
    public Sheet pickupMiddleLow;
    public Sheet pickupMiddleLowReturn;
    public Sheet pickupMiddle;
    public Sheet pickupMiddleReturn;
    public Sheet pickupHigh;
    public Sheet pickupHighReturn;
    public Sheet exitLow;
	

	// ---------------------
	// private variables
	// ---------------------
	// Stores a refernece to the current Sheet being played
    private Sheet current;
	// Used to store last frame value (for use in determing when to play footstep)
    private int lastFrame;
	// Stores current animation type (ie character state)
    private AnimationType state;
	

    // ------------------------------------------------------------------------	
    // We have to override Awake, because we need to run this code
    //   at the time that the player instantiates.
    protected override void Awake()
    {
        // Play calls this again after changing the tile counts for each new sheet.
        base.Awake();		
    }

    // ------------------------------------------------------------------------
    // Cleans up all of the references that Animation could have, which
    //   are many.
    public override void OnDestroy()
    {
        base.OnDestroy();

        // Dropping the callback stops a destroyed object from being called back through it.
        heroAnimationDoneCallback = null;
        current = null;
    }

    // ------------------------------------------------------------------------
    protected override void Start()
    {
        base.Start();
        // IDLE loops with no completion callback, so the caller's callback is never invoked from
        // here.
        SetAnimation(AnimationType.IDLE);
    }

    // ------------------------------------------------------------------------
    // Update Animation
    private void Update()
    {
		// Update current animation
        UpdateAnimation(Time.deltaTime);

		// loop through footsetep frames and play audio clip if this is a footstep frame...
        foreach (int frame in current.footstepFrames)
        {
            // The lastFrame check plays the sound once when the frame is reached, not on every
            // Update while it stays on that frame. footstepFrames must not be null, and an empty
            // array means no footsteps. A duplicated entry plays the sound twice.
            if (frame == GetCurrentFrame() && lastFrame != GetCurrentFrame())
            {
                // PlayOneShot lets overlapping steps finish instead of cutting the previous one
                // off.
                audio.PlayOneShot(audio.clip);
            }
        }
		
		// update last played frame
        lastFrame = GetCurrentFrame();
    }


    // ------------------------------------------------------------------------
    // Sets the footstep sound for a given animation, this is done for flexability
    public void SetFootstepClip(AudioClip clip)
    {
        audio.clip = clip;
    }
	
    // ------------------------------------------------------------------------
    // Set the active animation, which will deal with loading the appropriate
    //   frame rates, start and end points of the animation, and if it should
    //   loop.
    public void SetAnimation(AnimationType type, HeroAnimationDone callback = null)
    {
        switch (type)
        {
            case AnimationType.IDLE:
                // A repeat count of -1 with no callback is used for looping clips. A count of 1
                // with AnimationDone is used for clips that chain to another.
                Play(idle, -1, WrapMode.Default);
                break;
			case AnimationType.WALK:
				// From IDLE, walkStart plays once and AnimationDone then switches to the walk
				// loop. The early return keeps WALK_START from being overwritten by the assignment
				// at the end.
				if(state == AnimationType.IDLE)
				{
					Play(walkStart, 1, WrapMode.Default, AnimationDone);
					state = AnimationType.WALK_START;
					heroAnimationDoneCallback = callback;
					return;
				}
                else if(state == AnimationType.RUN)
                {
                    Play(walk, -1, WrapMode.Default);
                }
                break;
            case AnimationType.RUN:
                // This mirrors WALK: runStart plays first, and it goes straight to run only from
                // WALK.
                if(state == AnimationType.IDLE)
                {
                    Play(runStart, 1, WrapMode.Default, AnimationDone);
                    state = AnimationType.RUN_START;
                    heroAnimationDoneCallback = callback;
                    return;
                }
                else if(state == AnimationType.WALK)
                {
                    Play(run, -1, WrapMode.Default);
                }
                break;
            case AnimationType.PICKUP_LOW:
                Play(pickupLow, 1, WrapMode.Default, AnimationDone);
                break;
            case AnimationType.EXIT_LOW:
                Play(exitLow, 1, WrapMode.Default, AnimationDone);
                break;
            case AnimationType.PICKUP_DRAWER:
                Play(pickupDrawer, 1, WrapMode.Default, AnimationDone);
                break;
            case AnimationType.PICKUP_CARD:
                Play(pickupCard, 1, WrapMode.Default, AnimationDone);
                break;
            case AnimationType.PICKUP_MEDIUM_LOW:
                Play(pickupMiddleLow, 1, WrapMode.Default, AnimationDone);
                break;
            case AnimationType.PICKUP_MEDIUM:
                Play(pickupMiddle, 1, WrapMode.Default, AnimationDone);
                break;
            case AnimationType.PICKUP_HIGH:
                Play(pickupHigh, 1, WrapMode.Default, AnimationDone);
                break;
            case AnimationType.LOOK_LOW:
                Play(lookLow, 1, WrapMode.Default, AnimationDone);
                break;
            case AnimationType.LOOK_MEDIUM:
                Play(lookMiddle, 1, WrapMode.Default, AnimationDone);
                break;
            case AnimationType.LOOK_HIGH:
                Play(lookHigh, 1, WrapMode.Default, AnimationDone);
                break;
			case AnimationType.TALK:
                Play(talk, -1, WrapMode.Default);
                break;
            case AnimationType.WARP:
                Play(warp, 1, WrapMode.Default, AnimationDone);
                break;
            // The return clip is chosen from the state being left. TALK has no return clip, so
            // completion is triggered at once and ends in IDLE. From any other state nothing plays,
            // yet state still becomes RETURN_TO_IDLE.
            case AnimationType.RETURN_TO_IDLE:
                switch(state)
                {
                    case AnimationType.PICKUP_LOW:           Play(pickupLowReturn, 1, WrapMode.Default, AnimationDone); break;
                    case AnimationType.PICKUP_DRAWER:        Play(pickupDrawerReturn, 1, WrapMode.Default, AnimationDone); break;
                    case AnimationType.PICKUP_CARD:          Play(pickupCardReturn, 1, WrapMode.Default, AnimationDone); break;
                    case AnimationType.PICKUP_MEDIUM_LOW:    Play(pickupMiddleLowReturn, 1, WrapMode.Default, AnimationDone); break;
                    case AnimationType.PICKUP_MEDIUM:        Play(pickupMiddleReturn, 1, WrapMode.Default, AnimationDone); break;
                    case AnimationType.PICKUP_HIGH:          Play(pickupHighReturn, 1, WrapMode.Default, AnimationDone); break;
                    case AnimationType.LOOK_LOW:             Play(lookLowReturn, 1, WrapMode.Default, AnimationDone); break;
                    case AnimationType.LOOK_MEDIUM:          Play(lookMiddleReturn, 1, WrapMode.Default, AnimationDone); break;
                    case AnimationType.LOOK_HIGH:            Play(lookHighReturn, 1, WrapMode.Default, AnimationDone); break;
					case AnimationType.TALK:                 state = type; heroAnimationDoneCallback = callback; AnimationDone(); return;
                }
                break;
        }

		// set state here incase it has been changed
        state = type;
        heroAnimationDoneCallback = callback;
    }

    // ------------------------------------------------------------------------
    // Start an animation
    protected void Play (Sheet sheet, int repeatCount, WrapMode wrapMode, Animation2DDone callback = null)
    {
        // update variables for animation controller (numHorizontalTiles etc)
        current = sheet;
        // The texture and tile counts are set before Awake and the frame-range Play, so they use
        // the new sheet's layout.
        renderer.material.mainTexture = sheet.texture;
        numHorizontalTiles = sheet.numHorizontalTiles;
        numVerticalTiles = sheet.numVerticalTiles;

        Awake();
        Play(sheet.startFrame, sheet.endFrame, sheet.speed, repeatCount, wrapMode, callback);        
        // A zero time step updates the new clip immediately without advancing it.
        UpdateAnimation(0);
    }
    
    // ------------------------------------------------------------------------
    // Return current animation type
    public AnimationType GetAnimation()
    {
        return state;
    }

    // ------------------------------------------------------------------------
    // Set a default animation once the current one ends.  This function is what
    //   is called internally so that all animations end gracefully, allowing
    //   the animations to be chained together if desired.
    protected void AnimationDone()
    {
        // The caller's callback runs before chaining, while state is still the finished clip's. If
        // the callback calls SetAnimation, the switch below acts on the state it set.
        if (heroAnimationDoneCallback != null)
        {
            heroAnimationDoneCallback();
        }
		
		// Play animations if just completed ones
        switch (state)
        {
            case AnimationType.PICKUP_LOW:
            case AnimationType.PICKUP_DRAWER:
            case AnimationType.PICKUP_CARD:
            case AnimationType.PICKUP_MEDIUM_LOW:
            case AnimationType.PICKUP_MEDIUM:
            case AnimationType.PICKUP_HIGH:
            case AnimationType.LOOK_LOW:
            case AnimationType.LOOK_MEDIUM:
            case AnimationType.LOOK_HIGH:
                // This call passes no callback, so the caller's callback fires once after the
                // pickup or look clip and not again after the return clip.
                SetAnimation(AnimationType.RETURN_TO_IDLE);
                break;
            case AnimationType.WARP:
                SetAnimation(AnimationType.IDLE);
                break;
            case AnimationType.RETURN_TO_IDLE:
                SetAnimation(AnimationType.IDLE);
                break;
            case AnimationType.WALK_START:
                // State is set directly instead of through SetAnimation, so the WALK branch's
                // start-clip path is not taken again. The looping clip has no completion callback.
                Play(walk, -1, WrapMode.Default);
                state = AnimationType.WALK;
                break;
            case AnimationType.RUN_START:
                Play(run, -1, WrapMode.Default);
                state = AnimationType.RUN;
                break;
            // Nothing is chained, so the exit clip ends without returning to idle.
            case AnimationType.EXIT_LOW:
                break;
            default:
                SetAnimation(AnimationType.IDLE);
                break;
        }
    }
}
