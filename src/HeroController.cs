using UnityEngine;
using AnimationType = HeroAnimation.AnimationType;

[RequireComponent(typeof(HeroAnimation))]
public class HeroController : MonoBehaviour
{
	//walkSpeed replaced by runSpeed when running
	public float walkSpeed;
	public float runSpeed;
    public delegate void HeroDone();
    public enum Direction
    {
        Indifferent = 0,
        Left = -1,
        Right = 1
    }

	//To keep track of where we want to walk to
	private Vector3 target;
	
	//To keep track of the animation
	private HeroAnimation anim = null;
	//And the shadow
	private GameObject shadow = null;
	private HeroAnimation shadowAnim = null;
	
	//To know whether user wants to run or not
	private bool isRunning = false;
	
	//To call when arriving at destination
	private HeroDone heroDoneCallback = null;

    void Awake()
    {
		shadow = GameObject.Find("shadow");
		shadowAnim = shadow.GetComponent<HeroAnimation>();
        anim = GetComponent<HeroAnimation>();
    }

	public void OnDestroy()
	{
		anim = null;
		shadow = null;
		shadowAnim = null;
		heroDoneCallback = null;
	}
	
	// Use this for initialization
	void Start ()
	{
		target = transform.position;
	}
	
	void FixedUpdate ()
    {
		//Try another way to find the direction
	    Vector3 direction = target - transform.position;
		
		//Check if we have not arrived
		if (direction.magnitude > walkSpeed)
		{
			//After this we need only direction, not length
			direction.Normalize();
			//scale up to walkSpeed or runSpeed, but never run past the target
			if (isRunning)
			{
				direction = direction * Mathf.Min(runSpeed, (target - transform.position).magnitude);
			}
			else
			{
				direction = direction * walkSpeed;
			}

			//If we are not moving, start walking
			if ( anim.GetAnimation() == AnimationType.IDLE ||
				(isRunning && 
					(anim.GetAnimation() == AnimationType.WALK || anim.GetAnimation() == AnimationType.WALK_START) ) ||
				(!isRunning && 
					(anim.GetAnimation() == AnimationType.RUN || anim.GetAnimation() == AnimationType.RUN_START) ) )
			{
				if (isRunning)
				{
					anim.SetAnimation(AnimationType.RUN);
					shadowAnim.SetAnimation(AnimationType.RUN);
				}
				else
				{
					anim.SetAnimation(AnimationType.WALK);
					shadowAnim.SetAnimation(AnimationType.WALK);
				}
			}

			//We should be moving now, do it
			if (anim.GetAnimation() == AnimationType.WALK || anim.GetAnimation() == AnimationType.WALK_START || 
				anim.GetAnimation() == AnimationType.RUN || anim.GetAnimation() == AnimationType.RUN_START)
			{
				//Mirror, if target is to the left and facing right
				if ( (target.x > transform.position.x && transform.localScale.x > 0) ||
					(target.x < transform.position.x && transform.localScale.x < 0) )
				{
					transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
				}
				//Go for it
				transform.position += direction;
			}
		}
		else //We have arrived. Next animation will be walk_start or exit_door or idle, what ever we print
		{
			//If we are walking now, stop it
			if (anim.GetAnimation() == AnimationType.WALK || anim.GetAnimation() == AnimationType.RUN || 
				anim.GetAnimation() == AnimationType.WALK_START || anim.GetAnimation() == AnimationType.RUN_START)
			{
				//If we have processes, set idle
				anim.SetAnimation(AnimationType.IDLE);
				shadowAnim.SetAnimation(AnimationType.IDLE);
				
				//It's nice to turn the camera off then
				CameraController cameraController = Camera.main.GetComponent<CameraController>();
				cameraController.SetFollowHeroState();
				
				//Also we can call the hero done callback
				if (heroDoneCallback != null)
				{
					//Call user callback
					heroDoneCallback();
					//Save, we are there
					Camera.main.GetComponent<CameraController>().SaveHero();
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	//Set new destination and run option
	public void SetDestination(float x, HeroDone callback, bool run)
	{
		isRunning = run;
		SetDestination(x, callback);
	}

	//Modify the running state
	public void SetRunning(bool run)
	{
		isRunning = run;
	}

	//Set new destination only
	public void SetDestination(float x, HeroDone callback = null)
	{
		//Notify if we are idle and close or on destination already
		if ( (callback != null) && (Mathf.Abs(x - transform.position.x) < walkSpeed) && (anim.GetAnimation() == AnimationType.IDLE) )
		{
			//We want to call it exactly once (we don't know how often update will be called without moving move)
			heroDoneCallback = null;
			//Call user callback
            callback();
			//Save, we are there
			Camera.main.GetComponent<CameraController>().SaveHero();
		}
		else if (anim.GetAnimation() == AnimationType.IDLE || anim.GetAnimation() == AnimationType.WALK || anim.GetAnimation() == AnimationType.RUN)
		{
            heroDoneCallback = callback;
			target = new Vector3(x, transform.position.y, transform.position.z);
		}
		//Otherwise ignore, let animation work, don't change any destination
	}
	
	public Vector3 GetDestination()
	{
		return target;
	}

	public void Warp()
	{
		//Set destination at current point, since it'sflushed
		SetDestination(transform.position.x, null);
		//Then set warp animation
		anim.SetAnimation(AnimationType.WARP);
		shadowAnim.SetAnimation(AnimationType.WARP);
		
		//Read color and visibility and other level parameters from level
		ReadLevelParameters();
	}

	//Do an interaction, play an animation and call callback
	public void Interact(ClickableWalkTo.InteractionType interactionType, Direction dir, HeroDone callback = null)
    {
		//Pass along or flush any existing heroDoneCallback depending on whether we have the parameter again
		heroDoneCallback = callback;

		//Set facing first depending on object we want to interact with / pick up
		if (dir != Direction.Indifferent)
		{
			SetPosition(transform.position.x, transform.position.y, dir);
		}

		//Initiate pickup animation and return to idle say after a second
		//We don't want to block the code at the caller
		if (interactionType == ClickableWalkTo.InteractionType.GRAB_LOW)
		{
			anim.SetAnimation(AnimationType.PICKUP_LOW, AnimationDone);
			shadowAnim.SetAnimation(AnimationType.PICKUP_LOW);
		}
		else if (interactionType == ClickableWalkTo.InteractionType.EXIT_LOW)
		{
			anim.SetAnimation(AnimationType.EXIT_LOW, AnimationDone);
			shadowAnim.SetAnimation(AnimationType.EXIT_LOW);
		}
		else if (interactionType == ClickableWalkTo.InteractionType.GRAB_DRAWER)
		{
			anim.SetAnimation(AnimationType.PICKUP_DRAWER, AnimationDone);
			shadowAnim.SetAnimation(AnimationType.PICKUP_DRAWER);
		}
		else if (interactionType == ClickableWalkTo.InteractionType.GRAB_CARD)
		{
			anim.SetAnimation(AnimationType.PICKUP_CARD, AnimationDone);
			shadowAnim.SetAnimation(AnimationType.PICKUP_CARD);
		}
		else if (interactionType == ClickableWalkTo.InteractionType.GRAB_DOOR_FRONT)
		{
			anim.SetAnimation(AnimationType.PICKUP_MEDIUM_LOW, AnimationDone);
			shadowAnim.SetAnimation(AnimationType.PICKUP_MEDIUM_LOW);
		}
		else if (interactionType == ClickableWalkTo.InteractionType.GRAB_HAND_LEVEL)
		{
			anim.SetAnimation(AnimationType.PICKUP_MEDIUM, AnimationDone);
			shadowAnim.SetAnimation(AnimationType.PICKUP_MEDIUM);
		}
		else if (interactionType == ClickableWalkTo.InteractionType.GRAB_HIGH)
		{
			anim.SetAnimation(AnimationType.PICKUP_HIGH, AnimationDone);
			shadowAnim.SetAnimation(AnimationType.PICKUP_HIGH);
		}
		else if (interactionType == ClickableWalkTo.InteractionType.LOOK_LOW)
		{
			anim.SetAnimation(AnimationType.LOOK_LOW, AnimationDone);
			shadowAnim.SetAnimation(AnimationType.LOOK_LOW);
		}
		else if (interactionType == ClickableWalkTo.InteractionType.LOOK_HAND_LEVEL)
		{
			anim.SetAnimation(AnimationType.LOOK_MEDIUM, AnimationDone);
			shadowAnim.SetAnimation(AnimationType.LOOK_MEDIUM);
		}
		else if (interactionType == ClickableWalkTo.InteractionType.LOOK_HIGH)
		{
			anim.SetAnimation(AnimationType.LOOK_HIGH, AnimationDone);
			shadowAnim.SetAnimation(AnimationType.LOOK_HIGH);
		}
		else if (interactionType == ClickableWalkTo.InteractionType.TALK)
		{
			anim.SetAnimation(AnimationType.TALK);
			shadowAnim.SetAnimation(AnimationType.TALK);
			AnimationDone();
		}
		else if (interactionType == ClickableWalkTo.InteractionType.NONE)
		{
			AnimationDone();
		}
		else
		{
			Debug.LogError("Error: this type of pickup animation is not set for hero!");
		}
	}

	public void StopTalking()
	{
		//Update an animtion if hero talked before
		//Stop talking animation only if hero is currently talking, otherwise we would interrupt another animation that is playing (this method is called after any dialog when hero walks)
		if (anim.GetAnimation() == AnimationType.TALK)
		{
			//Set idle, we are talking no more
			anim.SetAnimation(AnimationType.IDLE);
			shadowAnim.SetAnimation(AnimationType.IDLE);
		}
	}

	public void Stop()
	{
		//Stop animation (note that position is not updated, direction is not altered)
		//If we have processes, set idle
		anim.SetAnimation(AnimationType.IDLE);
		shadowAnim.SetAnimation(AnimationType.IDLE);
		//set last position to current one, thus we will stand there
		target = transform.position;
	}

	//Note: this will cancel all priority animations (such as walking and idle :-)
	public void SetPosition(float newPos, float newHeight)
	{
		Vector3 stablePos = new Vector3(newPos, newHeight, transform.position.z);
		transform.position = stablePos;

		//Set this target position as well
		target = stablePos;
		
		//Read level parameters, since we warped to a new location
		ReadLevelParameters();
	}

	//Note: this will cancel all priority animations (such as walking and idle :-)
	public void SetPosition(float newPos, float newHeight, Direction dir)
	{
		if ( (transform.localScale.x > 0 && dir == Direction.Left) ||
			(transform.localScale.x < 0 && dir == Direction.Right) )
		{
			transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
		}

		SetPosition(newPos, newHeight);
	}
	
	//Called from imported click controller callbacks when done with animation
	public void AnimationDone()
	{
		//If we have a callback set
		if (heroDoneCallback != null)
		{
			//Call user callback
			heroDoneCallback();
			
			//Don't call more than once, since this method is called after each idle animation, it mostly will be set to null anyway
			heroDoneCallback = null;
			
			//Call save function at the camera controller
			Camera.main.GetComponent<CameraController>().SaveHero();
		}
	}

	//Private methods, not for use in our code

	//Read footstep sound, name and color for a new level
	private void ReadLevelParameters()
	{
		//Set color of the hero if saved with the game (restarting the app would change the hero's color!)
		if (PersistentData.HasColor("hero"))
		{
			gameObject.renderer.material.color = PersistentData.GetColor("hero");
		}
		
		GameObject level = GameObject.Find("level");
		if (level != null)
		{
			LevelParameters levelParameters = level.GetComponent<LevelParameters>();
			if (levelParameters != null)
			{
				//Check if sound is from past or future
				if (Camera.main.GetComponent<WarpController>().GetGameTime() == WarpController.GameTime.PAST)
				{
					if(levelParameters.footstepPast != null)
					{
						anim.SetFootstepClip(levelParameters.footstepPast);
					}
					//Set shadow color for past, i.e. black and visible
					shadow.renderer.material.color = new Color(
						this.renderer.material.color.r,
						this.renderer.material.color.g,
						this.renderer.material.color.b,
						levelParameters.heroShadowPast);
				}
				else //future
				{
					if(levelParameters.footstepFuture != null)
					{
						anim.SetFootstepClip(levelParameters.footstepFuture);
					}
					//Set shadow color for futre, i.e. any color and invisible
					shadow.renderer.material.color = new Color(
						this.renderer.material.color.r,
						this.renderer.material.color.g,
						this.renderer.material.color.b,
						levelParameters.heroShadowFuture);
				}
			}
			else
			{
				Debug.Log("LevelParameters not found on root object 'level'. You should add it.");
			}
		}
	}
}
