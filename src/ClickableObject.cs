/*
 * Base behaviour for interactive scene objects. It restores each object's shown or hidden state
 * from PersistentData on start, fades its renderer in or out every frame, and turns clicks into
 * text and scripted commands. A click runs Select, then DoComment, which shows a comment or
 * item-interaction line from the CommentsParser in the dialog and passes DoAction as the dialog's
 * done callback. DoAction fetches the command string for this object and the selected inventory
 * item and runs it through ExecuteCommands. That small pipe-separated script shows, hides, creates
 * or removes objects and items, loads levels, plays sound and sets saved values, finding scene
 * objects by name in the static allObjects snapshot that Refresh fills.
 */
using System;
using UnityEngine;

public class ClickableObject : MonoBehaviour 
{
	/// <summary>
	/// Base code never sets type, so it stays basic (the first member) unless a subclass assigns
	/// it, as ClickableWall does in Awake; Start skips state restoring only for inventoryItem.
	/// </summary>
	public enum ClickableType
	{
		basic,
		watch,
		door,
		pickup,
		inventoryItem,
		interactiveObj,
		button,
		wall,
		trigger,
		timer,
		spawnPoint,
		chapterText,
	}
	
	/// <summary>
	/// Values are fade durations in milliseconds. Update divides by 1000 and moves fadeAlpha by
	/// deltaTime over that many seconds, so FAST takes 0.6 s to go from 0 to 1. INSTANT is handled
	/// separately so it is never used as a divisor.
	/// </summary>
	public enum Fade 
	{
		INSTANT = 0,
		FAST = 600,
		SLOW = 1400,
		VERY_SLOW = 3000,
	}
	
	/// <summary>
	/// True while the object is hidden or fading out; Activate and Deactivate set it and Update
	/// reads it every frame. The inspector value only matters when PersistentData holds DEFAULT for
	/// this object.
	/// </summary>
	public bool disabled = false;
	public bool showWalkToMessage = true;
	public Fade fade = Fade.FAST;
	
	/// <summary>
	/// GetComments replaces this with the parser's description, or with the object name when that
	/// comes back empty. It stays "&lt;missing&gt;" when no object tagged COMMENT_PARSER exists.
	/// </summary>
	protected string description = "<missing>";	
	
	protected ClickableType type;
	protected CommentsParser comments;
	protected int numComments = 0;
	
	
	/// <summary>
	/// DoComment increments this after each plain comment, so repeated clicks step through the
	/// '#'-separated comments; GetComment wraps it with a modulo.
	/// </summary>
	protected int currentCommentIndex;
	
	
	/// <summary>
	/// Captured in Start before the first Activate or Deactivate, and used by both to decide which
	/// components they may toggle, so a collider or renderer that was off in the scene is never
	/// switched on.
	/// </summary>
	protected bool origRenderer;
	protected bool origBox;
	protected bool origSphere;

	/// <summary>
	/// Kept in the range 0 to 1 and written to the material's _Opacity each frame while the
	/// renderer is on.
	/// </summary>
	protected float fadeAlpha;
	
	/// <summary>
	/// Null until Refresh runs. The show, create, hide and remove commands search it by GameObject
	/// name, and skip entries that have since been destroyed because they compare equal to null.
	/// </summary>
	public static ClickableObject[] allObjects = null;
	
	/// <summary>
	/// Objects that appear after this call are missing from the snapshot until Refresh is called
	/// again.
	/// </summary>
	public static void Refresh() 
	{
		allObjects = FindObjectsOfType(typeof(ClickableObject)) as ClickableObject[];
	}
	
	protected virtual void Awake()
	{
	}	
	
	public virtual void OnDestroy()
	{
		comments = null;
	}
	
	/// <summary>
	/// The original component flags must be read before Activate or Deactivate change them.
	/// </summary>
	protected virtual void Start()
	{
		// Disable collider and/or renderer based on original settings
		origRenderer = renderer != null && renderer.enabled;
		origBox = GetComponent<BoxCollider>() != null && GetComponent<BoxCollider>().enabled;
		origSphere = GetComponent<SphereCollider>() != null && GetComponent<SphereCollider>().enabled;
		
		if(type != ClickableType.inventoryItem)
		{
			// ENABLED and DISABLED are states that commands saved earlier; DEFAULT falls back to
			// the inspector's disabled flag. Passing true makes the change happen at once instead
			// of fading.
			switch(PersistentData.GetState(name))
			{
			case PersistentData.State.ENABLED:
				Activate(true);
				break;
			
			case PersistentData.State.DISABLED:
				Deactivate(true);
				break;
			
			case PersistentData.State.DEFAULT:
				if(disabled)
				{
					Deactivate(true);
				}
				else
				{
					Activate(true);
				}
				break;
			}
		} 
		
		// Runs after the state restore, so description and comments are filled in only at the end
		// of Start.
		GetComments();
	}
	
	protected void GetComments()
	{
		// Without this tagged object, comments stays null, DoAction does nothing and DoComment
		// only calls DoAction.
		GameObject go = GameObject.FindWithTag("COMMENT_PARSER");
		if(go != null)
		{
			comments = go.GetComponent<CommentsParser>();
			
			if(comments)
			{
				description = comments.GetDescription(this.name);
			}
			
			// An object with no row, or with a blank description cell, falls back to its
			// GameObject name.
			if(description == string.Empty)
			{
				description = name;
			}
		}
	}
	
	/// <summary>
	/// Moves fadeAlpha toward 0 while disabled and toward 1 otherwise, then pushes it into the
	/// material.
	/// </summary>
	protected virtual void Update()
	{
		if(disabled)
		{
			if(fade == Fade.INSTANT)
			{
				fadeAlpha = 0.0f;
			}
			else if(fadeAlpha != 0)
			{
				// Example with SLOW at a 0.014 s frame: each frame subtracts 0.014 / 1.4 = 0.01,
				// so hiding takes about 100 frames. DeactivateDone runs once, on the frame the
				// value reaches zero; after that the clamp holds it at 0 and the check above stops
				// further calls.
				fadeAlpha -= Time.deltaTime / ((int)fade / 1000.0f);
				if(fadeAlpha <= 0)
				{
					DeactivateDone();
				}
			}
		}
		else
		{
			if(fade == Fade.INSTANT)
			{
				fadeAlpha = 1.0f;
			}
			else
			{
				// Fading in has no end check; the clamp below keeps the value at 1.
				fadeAlpha += Time.deltaTime / ((int)fade / 1000.0f);
			}
		}

		// Clamp new value
		fadeAlpha = Mathf.Clamp(fadeAlpha, 0.0f, 1.0f);
		
		// Only an enabled renderer is updated. Once it has been switched off at zero alpha, only
		// Activate turns it back on.
		if(renderer != null && renderer.enabled)
		{
			renderer.material.SetFloat("_Opacity", fadeAlpha);
			
			// If material has a _Color property update its alpha channel
			// For temporary shadow hack
			if(renderer.material.HasProperty("_Color"))
			{
				// Setting the alpha keeps the colour restored from PersistentData and only changes
				// its transparency.
				Color c = renderer.material.color;
				renderer.material.color = new Color(c.r, c.g, c.b, fadeAlpha);
			}
			
			// Deactivate renderer when it is invisble
			if(fadeAlpha == 0.0f)
			{
				// Turning the renderer off here also stops this block from running again until
				// Activate.
				renderer.enabled = false;
			}
		}
	}
	
	/// <summary>
	/// With isLoading true (scene start) the object becomes fully opaque at once and gets its saved
	/// colour back. Otherwise fadeAlpha keeps its current value, so Update fades the object in from
	/// wherever it was.
	/// </summary>
	protected virtual void Activate(bool isLoading = false)
	{
		if(origBox)
		{
			GetComponent<BoxCollider>().enabled = true;
		}
			
		if(origSphere)
		{
			GetComponent<SphereCollider>().enabled = true;
		}
		
		if(isLoading)
		{
			fadeAlpha = 1.0f;
		}
		
		if(origRenderer)
		{
			renderer.enabled = true;
			if(isLoading)
			{
				renderer.material.SetFloat("_Opacity", fadeAlpha);
				if(PersistentData.HasColor(name))
				{
					renderer.material.color = PersistentData.GetColor(name);
				}
			}
		}
		
		ClickableAnimation clickAnim = GetComponent<ClickableAnimation>();
		if(clickAnim != null)
		{
			clickAnim.Play();
		}
			
		if(animation != null)
		{
			animation.Play();		
		}
		
		if(particleSystem != null)
		{
			// Runs the particle system ahead by 10 seconds so it appears already in progress
			// instead of starting empty.
			particleSystem.Simulate(10);
			particleSystem.Play();
		}
		
		AudioController ac = GetComponent<AudioController>();
		if(ac != null)
		{
			ac.Play(isLoading);
		}
		
		// Cleared last, so the fade-in starts on the next Update.
		disabled = false;
	}
	
	/// <summary>
	/// Colliders turn off at once so the object cannot be clicked while it fades; the renderer
	/// stays on until Update brings the alpha to zero. At scene start fadeAlpha is normally still
	/// its default of 0, so the object starts invisible and Update switches the renderer off
	/// without calling DeactivateDone.
	/// </summary>
	protected virtual void Deactivate(bool isLoading = false)
	{
		if(origBox)
		{
			GetComponent<BoxCollider>().enabled = false;
		}
			
		if(origSphere)
		{
			GetComponent<SphereCollider>().enabled = false;
		}
		
		if(origRenderer && isLoading)
		{
			renderer.material.SetFloat("_Opacity", fadeAlpha);
		}
			
		disabled = true;
		
		// With INSTANT there is no fade to wait for, so cleanup runs here; otherwise Update calls
		// DeactivateDone when the alpha reaches zero.
		if(fade == Fade.INSTANT)
		{
			DeactivateDone();
		}
	}
	
	/// <summary>
	/// Stops what Activate started: the clickable animation, the legacy animation, the particles
	/// and the audio.
	/// </summary>
	protected virtual void DeactivateDone()
	{
		// Cleanup all animations is they exist
		ClickableAnimation clickAnim = GetComponent<ClickableAnimation>();
		if(clickAnim != null)
		{
			clickAnim.Stop();
		}
			
		if(animation != null)
		{
			animation.Stop();		
		}
		
		if(particleSystem != null)
		{
			particleSystem.Stop();
		}
		
		AudioController ac = GetComponent<AudioController>();
		if(ac != null)
		{
			ac.Stop();
		}		
	}
	
	/// <summary>
	/// Runs a script such as "show=door, inv_key | play=click". It is split on '|' into commands,
	/// and each command on '=' into a case-insensitive name and a comma list of trimmed parameters,
	/// here show with [door, inv_key] and play with [click]. Unknown names are ignored. A command
	/// without '=' gets null parameters, which stopmusic reads as "stop with an empty name".
	/// </summary>
	public static void ExecuteCommands( string commands )
	{
		string[] cmds = commands.Split('|');

		foreach(string c in cmds)
		{
			string[] cmd = c.Split('=');
			string commandType = cmd[0].Trim();
			
			string[] parameters = null;
			if(cmd.Length > 1)
			{
				parameters = cmd[1].Split(',');
				for(int i=0; i<parameters.Length; i++)
				{
					parameters[i] = parameters[i].Trim();
				}
			}
			
			ButtonsController buttonsCtrl;			
			
			switch(commandType.ToLower())
			{
				case "show":
					// Names starting with "inv_" are added to the inventory bar. Any other name
					// activates every object in allObjects with that exact name, without saving
					// the new state.
					foreach(string show in parameters) 
					{
						if(show.StartsWith("inv_"))
						{
							buttonsCtrl = GameObject.Find("newcam/camera/buttons").GetComponent<ButtonsController>();
							buttonsCtrl.AddItem(show, false);
						}
						else
						{
							foreach(ClickableObject clickableObj in allObjects)
							{
								if(clickableObj != null)
								{
									GameObject objToChange = clickableObj.gameObject;
								
									if(objToChange.name == show)
									{
										ClickableObject clickObj = objToChange.GetComponent<ClickableObject>();
										if(clickObj != null)
										{
											clickObj.Activate();
										}
									}						
								}
							}
						}
					}
					break;
				// Same as show, but non-item objects are also saved as ENABLED, so Start restores
				// them the next time the level loads. Item creation is also sent to Tracker.
				case "create":
					foreach(string create in parameters) 
					{
						if(create.StartsWith("inv_"))
						{
							Tracker.LogEvent("puzzle", "name", create + " created");
							buttonsCtrl = GameObject.Find("newcam/camera/buttons").GetComponent<ButtonsController>();
							buttonsCtrl.AddItem(create, false);
						}
						else
						{
							PersistentData.SetState(create, PersistentData.State.ENABLED);
							foreach(ClickableObject clickableObj in allObjects)
							{
								if(clickableObj != null)
								{
									GameObject objToChange = clickableObj.gameObject;
								
									if(objToChange.name == create)
									{
										ClickableObject clickObj = objToChange.GetComponent<ClickableObject>();
										if(clickObj != null)
										{
											clickObj.Activate();
										}
									}						
								}
							}
						}
					}
					break;
				// Deactivates without saving state, so the object comes back on reload; remove
				// below saves DISABLED.
				case "hide":
					foreach(string hide in parameters) 
					{
						if(hide.StartsWith("inv_"))
						{
							buttonsCtrl = GameObject.Find("newcam/camera/buttons").GetComponent<ButtonsController>();
							buttonsCtrl.RemoveItem(hide);
						}
						else
						{					
							foreach(ClickableObject clickableObj in allObjects)
							{
								if(clickableObj != null)
								{
									GameObject objToChange = clickableObj.gameObject;
								
									if(objToChange.name == hide)
									{
										ClickableObject clickObj = objToChange.GetComponent<ClickableObject>();
										if(clickObj != null)
										{
											clickObj.Deactivate();
										}
									}						
								}
							}
						}
					}
					break;						
				case "remove":
					foreach(string rmv in parameters) 
					{
						if(rmv.StartsWith("inv_"))
						{
							Tracker.LogEvent("puzzle", "name", rmv + " removed");
							buttonsCtrl = GameObject.Find("newcam/camera/buttons").GetComponent<ButtonsController>();
							buttonsCtrl.RemoveItem(rmv);
						}
						else
						{					
							PersistentData.SetState(rmv, PersistentData.State.DISABLED);
							foreach(ClickableObject clickableObj in allObjects)
							{
								if(clickableObj != null)
								{
									GameObject objToChange = clickableObj.gameObject;
								
									if(objToChange.name == rmv)
									{
										ClickableObject clickObj = objToChange.GetComponent<ClickableObject>();
										if(clickObj != null)
										{
											clickObj.Deactivate();
										}
									}						
								}
							}
						}
					}
					break;
				case "click":
					// Clears the selected inventory item first, so the listed objects receive
					// plain clicks. GameObject.Find only finds active objects.
					buttonsCtrl = GameObject.Find("newcam/camera/buttons").GetComponent<ButtonsController>();
					buttonsCtrl.Select(string.Empty);
					
					foreach(string click in parameters) 
					{
						GameObject objToChange = GameObject.Find(click);
					
						if(objToChange != null)
						{
							ClickableObject clickObj = objToChange.GetComponent<ClickableObject>();
							if(clickObj != null)
							{
								clickObj.Select();
							}
						}
					}
					break;
				// Loads only the first parameter, always additively, trying the game LevelManager
				// before the menu one.
				case "level":
					Tracker.LogEvent("puzzle", "name", "load " + parameters[0]);
					LevelManager lvlMngr = Camera.main.GetComponent<LevelManager>();
					if(lvlMngr != null)
					{
						lvlMngr.LoadNewLevel(parameters[0], true);
					} 
					else 
					{
						MenuLevelManager menuMngr = Camera.main.GetComponent<MenuLevelManager>();
						if(menuMngr != null) 
						{
							menuMngr.LoadNewLevel(parameters[0], true);
						}
					}
					break;
				case "unlock":					
					// Only ever raises the stored chapter count: "unlock=3" with 5 already stored
					// does nothing.
					if(PersistentData.GetInt("UnlockedChapters") < Convert.ToInt32(parameters[0]))
					{
						Tracker.LogEvent("unlock", "chapter", "" + Convert.ToInt32(parameters[0]));
						PersistentData.SetInt("UnlockedChapters", Convert.ToInt32(parameters[0]));
					}
					break;
				case "enable":
					foreach(string enable in parameters)
					{
						buttonsCtrl = GameObject.Find("newcam/camera/buttons").GetComponent<ButtonsController>();
						buttonsCtrl.Enable(enable, true);
					}
					break;
				case "disable":
					foreach(string disable in parameters)
					{
						buttonsCtrl = GameObject.Find("newcam/camera/buttons").GetComponent<ButtonsController>();
						buttonsCtrl.Enable(disable, false);
					}
					break;
				case "pulsate":
					foreach(string pulse in parameters)
					{
						buttonsCtrl = GameObject.Find("newcam/camera/buttons").GetComponent<ButtonsController>();
						buttonsCtrl.Pulsate(pulse);
					}
					break;	
				case "setcolor":
					// Format is setcolor=object,r,g,b[,a] with 0 to 255 values;
					// "setcolor=lamp,255,128,0" gives (1, 0.502, 0) and keeps the object's current
					// alpha, or 1 if it has no renderer. The colour is saved even when the object
					// is not found, and Activate reapplies it on load.
					if(parameters.Length >= 4)
					{
						GameObject objToChange = GameObject.Find(parameters[0]);
						Color newColor = new Color(
							Convert.ToInt32(parameters[1]) / 255.0f,
							Convert.ToInt32(parameters[2]) / 255.0f,
							Convert.ToInt32(parameters[3]) / 255.0f,
							parameters.Length > 4 ? (Convert.ToInt32(parameters[4]) / 255.0f) : 
								(objToChange && objToChange.renderer ? objToChange.renderer.material.color.a : 1.0f));

						PersistentData.SetColor(parameters[0], newColor);
						
						if(objToChange && objToChange.renderer)
						{
							objToChange.renderer.material.color = newColor;
							
							// HACK: Manually set alpha of shadow since it's not saved as a color
							if(objToChange.name == "hero")
							{
								// For the hero, its shadow takes the new RGB but keeps its own
								// alpha.
								GameObject shadow = GameObject.Find("hero/shadow");
								if(shadow.renderer)
								{
									// Create a new color since color hasn't changed for hero object, but alpha of shadow has
									newColor = new Color(newColor.r, newColor.g, newColor.b, shadow.renderer.material.color.a);
									shadow.renderer.material.color = newColor;
								}
							}
						}
					}
					break;
				case "play":					
					foreach(string play in parameters)
					{
						Camera.main.GetComponent<MusicController>().PlaySound(play);
					}
					break;
				case "playmusic":
					// PlayMusic music_file_name(without extension), volume float, fade float
					if(parameters != null && parameters.Length == 2)
					{
						// Volume is given in percent and fade in milliseconds:
						// "playmusic=theme,80,1500" plays at 0.8 with a 1.5 s fade, and two
						// parameters give no fade.
						Camera.main.GetComponent<MusicController>().PlayMusic(parameters[0], Convert.ToInt32(parameters[1]) / 100.0f, 0.0f);
					}
					else if(parameters != null && parameters.Length >= 3)
					{						
						Camera.main.GetComponent<MusicController>().PlayMusic(parameters[0], Convert.ToInt32(parameters[1]) / 100.0f, Convert.ToInt32(parameters[2]) / 1000.0f);
					}
					else
					{
						Debug.Log("Failed command. Wrong number of parameters: " + c);
					}
					break;
				case "stopmusic":
					// StopMusic music_file_name(without extension)
					if(parameters == null)
					{
						Camera.main.GetComponent<MusicController>().StopMusic(string.Empty);
					}
					else
					{
						foreach(string stop in parameters)
						{
							Camera.main.GetComponent<MusicController>().StopMusic(stop);
						}
					}
					break;
				case "setchapter":
					// Current chapter folder within GameData must match what is specified here
					PersistentData.SetInt("CurrentChapter", Convert.ToInt32(parameters[0]));
					break;
				case "playanim":
					// Format is playanim=object,clip, and the clip is cross-faded in over 0.3 s.
					GameObject animObj = GameObject.Find(parameters[0]);
					if(animObj != null)
					{
						Animation anim = animObj.GetComponent<Animation>();
						if(anim != null)
						{
							anim.CrossFade(parameters[1], 0.3f);
						}
					}
					break;
				case "clearprogress":
					PersistentData.ResetGame();
					break;
				case "screenkeepalive":
					// The setting is saved first and then applied from the stored value; any
					// nonzero number keeps the screen awake.
					PersistentData.SetInt("ScreenKeepAlive", Convert.ToInt32(parameters[0]));
					ScreenKeepAlive(PersistentData.GetInt("ScreenKeepAlive") != 0);
					break;
				case "trackevent":
					// Needs three parameters, passed to Tracker in order.
					Tracker.LogEvent(parameters[0], parameters[1], parameters[2]);
					break;
				default:
					break;
			}		
		}
	}
	
	public static void ScreenKeepAlive(bool keepAlive) 
	{
		if(keepAlive) 
		{
			// Never sleep!
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
		}
		else 
		{
			// System default behavior
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
		}		
	}

	/// <summary>
	/// Finds the action cell whose row is this object's name and whose column is the selected
	/// item's name, or "none" with no item selected, then executes it.
	/// </summary>
	public virtual void DoAction()
	{		
		if(comments == null)
		{
			return;
		}
		
		GameObject buttons = GameObject.Find("newcam/camera/buttons");
		InventoryItem inventoryItem = null;
		
		if(buttons != null)
		{
			inventoryItem = buttons.GetComponent<ButtonsController>().GetSelectedItem();
		}
		
		string itemName = "none";
		if(inventoryItem != null)
		{
			itemName = inventoryItem.name;
		}
		
		string cmds = comments.GetCommands(name, itemName);
		
		ExecuteCommands(cmds);
	}
	
	/// <summary>
	/// With an item selected it shows the interaction line for that item; otherwise it shows the
	/// next comment. DoAction is passed as the dialog's done callback, so commands run only after
	/// the text finishes. Without a dialog object it runs the commands at once.
	/// </summary>
	public virtual void DoComment()
	{		
		if(comments == null)
		{
			DoAction();
			return;
		}
		
		GameObject buttons = GameObject.Find("newcam/camera/buttons");
		InventoryItem inventoryItem = null;
		GameObject dialog = GameObject.Find("newcam/camera/dialog");
		
		if(buttons != null)
		{
			inventoryItem = buttons.GetComponent<ButtonsController>().GetSelectedItem();
		}
		
		if(inventoryItem != null)
		{
			if(dialog != null)
			{
				dialog.GetComponent<DialogController>().SetDialogMessage(comments.GetInteraction(name, inventoryItem.name), new DialogController.DialogDone(DoAction));
			}
			else
			{
				// No dialog... go ahead and run the cmd
				DoAction();
			}
		}
		else
		{
			if(dialog != null)
			{
				// Post-increment: the first click shows comment 0, the next comment 1, and so on.
				dialog.GetComponent<DialogController>().SetDialogMessage(comments.GetComment(name, currentCommentIndex++), new DialogController.DialogDone(DoAction));
			}
			else
			{
				// No dialog... go ahead and run the cmd
				DoAction();
			}
		}
	}
	
	public virtual bool Select()
	{
		// Logs the click as "<current level>.<object name>" using whichever level manager is on
		// the main camera, then hands off to DoComment.
		LevelManager lvlMngr = Camera.main.GetComponent<LevelManager>();
		if(lvlMngr != null)
		{		
			Tracker.LogEvent("click", "name", lvlMngr.GetCurLevel() + "." + name);
		}
		else
		{
			MenuLevelManager menuMngr = Camera.main.GetComponent<MenuLevelManager>();
			if(menuMngr != null) 
			{
				Tracker.LogEvent("click", "name", menuMngr.GetCurLevel() + "." + name);
			}
		}
		
		DoComment();
		
		return true;
	}

	/// <summary>
	/// Hover feedback: puts "What is" plus the description in the dialog's action line when
	/// showWalkToMessage is set.
	/// </summary>
	public virtual void Scroll( Vector2 fingerPos )
	{
		// The menu has no dialog to show the message in.
		GameObject dialog = GameObject.Find("newcam/camera/dialog");
		if(showWalkToMessage && dialog != null) {
			dialog.GetComponent<DialogController>().SetActionMessage("What is " + description);
		}
	}
	
	public virtual void Release()
	{
	}
	
	public void Unselect()
	{
	}
	
	public ClickableType GetClickableType()
	{
		return type;
	}
	
	public string GetDescription()
	{
		return description;
	}
}
