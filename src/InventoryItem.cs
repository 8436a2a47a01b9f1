using UnityEngine;

//An interactive item in ths menu

public class InventoryItem : ClickableObject
{
	//Life time for both fade in and out
	private static float LIFE_TIME = 1f;
	
	//Callback
	public delegate void Click(string itemName);
	public delegate void AnimDone(string itemName);
	private Click clickCallback = null;
	private AnimDone animDoneCallback = null;

	//We are alive by default, set to true in Remove to fade out and delete
	private bool  isDying = false;
	//Remaining time, destroy when reaching 0
	private float timeToLive = LIFE_TIME;
	//Object with graphics renderer
	private GameObject gfx = null;
	
	//Additional variables to handle animation
	private int animRepeatCount = 0;
	private string animName = string.Empty;
	
	//We need to notify when item was picked up
	public void AddClickListener(Click callback)
	{
		this.clickCallback += callback;
	}

	//Remove listener
	public void RemoveClickListener(Click callback)
	{
		this.clickCallback -= callback;
	}
	
	//Add animation callback
	public void AddAnimDoneListener(AnimDone callback)
	{
		this.animDoneCallback += callback;
	}

	//Remove animation callback
	public void RemoveAnimDoneListener(AnimDone callback)
	{
		this.animDoneCallback -= callback;
	}

	//this method is called when the first time the script is initialized (even if disabled)
	protected override void Awake()
	{
		//This is our type
		type = ClickableType.inventoryItem;
		
		//Find renderer object
		this.gfx = this.transform.Find("gfx").gameObject;
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		
		this.gfx = null;
		this.clickCallback = null;
		this.animDoneCallback = null;
	}

	// Use this for initialization
	protected override void Start ()
	{
		base.Start();

		gfx.renderer.material.mainTexture = (Texture)Resources.Load(this.name);
		gfx.renderer.material.color = new Color(gfx.renderer.material.color.r, gfx.renderer.material.color.g, gfx.renderer.material.color.b, 0f);
	}
	
	// Update is called once per frame
	protected override void Update ()
	{
		if (comments == null)
		{
			//I know this is bad performance wise, but it seems that other objects can't find comments when they want :-)
			GetComments();
		}

		//Animate for repeat count times
		if (animation.isPlaying == false && animRepeatCount != 0)
		{
			animation.Play(animName);
			//let it stop after repeat count times
			animRepeatCount--;
		}
	
		//What we have to do
		if (isDying == true)
		{
			//Slowly fade away, we are about to disappear
			timeToLive -= Time.deltaTime;
			if (timeToLive <= 0)
			{
				timeToLive = 0;
				//Delete us we are no more needed
				if (this.animDoneCallback != null)
				{
					//Fade is complete, call callback
					animDoneCallback(this.name);
				}
				else
				{
					Debug.LogError("No animDoneCallback!");
				}
                Destroy(this.gameObject);
			}
			else
			{
				//Animate
				gfx.renderer.material.color = new Color(gfx.renderer.material.color.r, gfx.renderer.material.color.g, gfx.renderer.material.color.b, timeToLive/LIFE_TIME);
			}
		}
		else if (gfx.renderer.material.color.a < 1f)
		{
			//Increase (might be set to zero by Select anyway)
			float a = gfx.renderer.material.color.a + Time.deltaTime/LIFE_TIME;
			if (a > 1)
			{
				a = 1;
			}
			gfx.renderer.material.color = new Color(gfx.renderer.material.color.r, gfx.renderer.material.color.g, gfx.renderer.material.color.b, a);
		}
	}
	
	//Show a comment when moving/clicking an item
	public override void DoComment()
	{
		//Get a comment based on the name
		string msg = comments.GetComment(this.name, currentCommentIndex++);
		//If is is empty, then this is the last or no comment has been defined, take description
		if (msg == string.Empty)
		{
			//Some weird color ID, looks good in the text display
			msg = "使用 "+description+"";
			//Display in action message
			GameObject.Find("camera/dialog").GetComponent<DialogController>().SetActionMessage(msg);
		}
		else
		{
			//Display in dialog, hero doesn't talk at this occasion of any other object
			GameObject.Find("camera/dialog").GetComponent<DialogController>().SetDialogMessage(msg);
		}
	}

	//Click item, remove here
	public override bool Select()
	{
		//Stop hero
		GameObject.Find("hero").GetComponent<HeroController>().Stop();
		//Check for time machine
		if (this.name == "inv_time_machine_on")
		{
			//Only if not pulsating, we don't do anything then
			if (gfx.renderer.material.color.a == 1f || (animation.isPlaying && animName == "Inventory_item_timemachine_pulsate") )
			{
				//Do pulsation and change level when animation is done
				animRepeatCount = 0;
				//We still have the right game time left, flip it now when the animation is done
				Camera.main.GetComponent<WarpController>().Warp(false);
				gfx.renderer.material.color = new Color(gfx.renderer.material.color.r, gfx.renderer.material.color.g, gfx.renderer.material.color.b, 0);
			}
			//Return false so the game will not go back but stay at Past/Future
			return false;
		}
		
		//Do comment first
		DoComment();
		
		//Check other special cases
		if (this.name == "inv_time_machine_off")
		{
			if (gfx.renderer.material.color.a == 1f)
			{
				//Dim to 40% visible
				gfx.renderer.material.color = new Color(gfx.renderer.material.color.r, gfx.renderer.material.color.g, gfx.renderer.material.color.b, 0.4f);
			}
			
			//Do back and hide level at same time
			return true;
		}
		
		//Call selected
		if (clickCallback != null)
		{
			//Note, this ectually fades out this item as well
			clickCallback(this.name);
		}
		
		//Go back
		return true;
	}
	
	//Show description only when scrolling an item
	public override void Scroll(Vector2 fingerPos)
	{
		//Display the item's description
		GameObject.Find("camera/dialog").GetComponent<DialogController>().SetActionMessage(description);
	}

	//Remove this item from the menu
	public void Remove()
	{
		isDying = true;
	}

	//Show flash animation
    public void Highlight(int repeatCount = -1)
	{
		animRepeatCount = repeatCount;
        animName = "Inventory_item_wave";
	}

	//Stop Highlight animation
	public void Dehighlight()
	{
		animRepeatCount = 0;
	}

	//Rename graphics and make item clickable
	public void Rename(string newName)
	{
		//Write graphics to start again
		gfx.renderer.material.mainTexture = (Texture)Resources.Load(newName);
		
		//Change name
		this.name = newName;
		
		//set translated dynamic comments
		GetComments();
	}
	
	//New graphics, this item has become the soldier now
	public void Pulsate()
	{
		animName = "Inventory_item_timemachine_pulsate";
		animRepeatCount = -1;
	}

	//Inquire for the dying state
	public bool IsDying()
	{
		return isDying;
	}
}
