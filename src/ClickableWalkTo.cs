/*
 * Clickable that makes the hero walk next to it before interacting. Select shows an action message
 * and sends the hero to this object's x plus walkToPoint with Reached as the arrival callback.
 * Reached plays the interaction facing direction and then calls DoComment, whose dialog finally
 * runs DoAction. The hero is found and cached on the first Select, and the editor gizmos draw the
 * walk-to point and interaction line.
 */
using UnityEngine;

public class ClickableWalkTo : ClickableObject
{
	public enum InteractionType
	{
		GRAB_LOW,
		GRAB_HAND_LEVEL,
		GRAB_HIGH,
		LOOK_LOW,
		LOOK_HAND_LEVEL,
		LOOK_HIGH,
		TALK,
		NONE,
		GRAB_DRAWER,
		GRAB_CARD,
		GRAB_DOOR_FRONT,
		EXIT_LOW,
	}
	
	public HeroController.Direction direction;
	public InteractionType interactionType = InteractionType.GRAB_HAND_LEVEL;
	/// <summary>
	/// An x offset from this object, not a world position: an object at x = 10 with walkToPoint =
	/// -2 sends the hero to x = 8.
	/// </summary>
	public float walkToPoint;
	
	protected GameObject hero;
	protected HeroController heroController;
	
	private bool initialized = false;
	
	public override void OnDestroy()
	{
		base.OnDestroy();
		hero = null;
		heroController = null;
	}
	
	protected override void Start()
	{
		base.Start();
	}
	
	public InteractionType GetInteractionType()
	{
		return interactionType;
	}
	
	public float GetWalkToPoint()
	{
		return walkToPoint;
	}
	
	/// <summary>
	/// Runs once, from the first Select; initialized is set even when no hero exists, so the lookup
	/// is not retried.
	/// </summary>
	private void Initialize()
	{
		hero = GameObject.Find("hero");
		if(hero != null)
		{
			heroController = hero.GetComponent<HeroController>();
		}
		else
		{
			Debug.Log("Hero missing from scene");
		}
		
		initialized = true;
	}
	
	/// <summary>
	/// Stops hero speech, runs the commands, then clears the selected inventory item so the next
	/// click is a plain one.
	/// </summary>
	public override void DoAction()
	{
		heroController.StopTalking();
		
		base.DoAction();
		
		GameObject.Find("newcam/camera/buttons").GetComponent<ButtonsController>().Select(string.Empty);
	}
	
	public virtual void Reached()
	{
		heroController.Interact(interactionType, direction, new HeroController.HeroDone(DoComment));
	}
	
	public override bool Select()
	{
		if(!initialized)
		{
			Initialize();
		}
		
		InventoryItem inventoryItem = GameObject.Find("newcam/camera/buttons").GetComponent<ButtonsController>().GetSelectedItem();
		
		// don't write 'what is' when using an item
		if(inventoryItem != null)
		{
			// With an item selected, the message combines the item's description with this
			// object's description, replacing the usual message.
			GameObject.Find("newcam/camera/dialog").GetComponent<DialogController>().SetActionMessage("使用 " + inventoryItem.GetDescription() + "" + description);
		}
		else if(showWalkToMessage) 
		{
			// The message is skipped when the hero is already within 1 unit of the target: target
			// x = 8 and hero at 8.5 give 0.5, so no message.
			if(Mathf.Abs( (this.transform.position.x + walkToPoint) - heroController.transform.position.x ) > 1f)
			{
				GameObject.Find("newcam/camera/dialog").GetComponent<DialogController>().SetActionMessage("" + description);
			}
		}

		// The hero walks even when the message is skipped; Reached starts the interaction on
		// arrival.
		heroController.SetDestination(this.transform.position.x + walkToPoint, new HeroController.HeroDone(Reached));
		
		return true;
	}
	
	private void OnDrawGizmos()
	{
		BoxCollider box = GetComponent<BoxCollider>();
		SphereCollider sphere = GetComponent<SphereCollider>();
		
		// only draw gizmos active objects
		if(this.enabled)
		{
			// only draw for objects with a collider
			if((box != null && box.enabled) || (sphere != null && sphere.enabled))
			{			
				// The -1 on z draws the marker in front of the object.
				Vector3 walkToPos = transform.position + new Vector3(this.walkToPoint, 0f, -1f);
				 
				Gizmos.color = Color.green;
				Gizmos.DrawLine(transform.position, walkToPos);
				Gizmos.DrawIcon(walkToPos, "gizmo_walkto.psd");
			}
		}
	}
	
	private void OnDrawGizmosSelected()
	{
		BoxCollider box = GetComponent<BoxCollider>();
		SphereCollider sphere = GetComponent<SphereCollider>();
		
		// only draw gizmos active objects
		if(this.enabled)
		{
			// only draw for objects with a collider
			if((box != null && box.enabled) || (sphere != null && sphere.enabled))
			{
				Vector3 walkToPos = transform.position + new Vector3(this.walkToPoint, 0f, -1f);
				Vector3 yOffset = new Vector3(0f, 3f, 0f);
				Vector3 xOffset = new Vector3();
				
				// Look, talk and none types keep a zero offset, so their line is drawn at the
				// walk-to point; GRAB_CARD, for example, draws 4 units to the side.
				if(interactionType == InteractionType.GRAB_LOW)
				{
					xOffset = new Vector3(5f, 0f, 0f);
				}
				else if (interactionType == InteractionType.EXIT_LOW)
				{
					xOffset = new Vector3(5f, 0f, 0f);
				}
				else if (interactionType == InteractionType.GRAB_DRAWER)
				{
					xOffset = new Vector3(4.5f, 0f, 0f);
				}
				else if (interactionType == InteractionType.GRAB_CARD)
				{
					xOffset = new Vector3(4f, 0f, 0f);
				}
				else if (interactionType == InteractionType.GRAB_DOOR_FRONT)
				{
					xOffset = new Vector3(5.25f, 0f, 0f);
				}
				else if (interactionType == InteractionType.GRAB_HAND_LEVEL)
				{
					xOffset = new Vector3(5.25f, 0f, 0f);
				}
				else if (interactionType == InteractionType.GRAB_HIGH)
				{
					xOffset = new Vector3(5f, 0f, 0f);
				}
				
				// Mirrors the offset when the hero faces Right: GRAB_CARD then draws at walkToPos
				// x minus 4.
				if(direction == HeroController.Direction.Right)
				{
					xOffset = -xOffset;
				}

				Gizmos.color = Color.green;
				Gizmos.DrawLine(walkToPos + xOffset + yOffset, walkToPos + xOffset - yOffset);
			}
		}
	}
}
