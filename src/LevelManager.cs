using UnityEngine;

//Singleton class for loading new levels, thus gameeffects scripts can switch between levels

public class LevelManager: MonoBehaviour
{
	private class Destination
	{
		public enum Type
		{
			USE_POS,
			USE_LEVEL
		}

		public Type type;
		public float levelPos;
		public float levelHeight;
		public HeroController.Direction dir;
		
		public string name;
		
		public Destination (float newPos, float newHeight, bool isFacingRight)
		{
			type = Type.USE_POS;
			levelPos = newPos;
			levelHeight = newHeight;
			
			dir = isFacingRight ? HeroController.Direction.Right : HeroController.Direction.Left;
		}
		
		public Destination(string levelName)
		{
			type = Type.USE_LEVEL;
			name = levelName;
		}
	}
	
	//Our hero (from inspector)
	public GameObject heroPrefab;
	
	//Create one and pass its callbacks to the platform to unregister your levels as soon as they
	//(or the platform) stop existing!
	public delegate void PreChange();
    public void AddPreChangeListener(PreChange callback) { preChangeCallbacks += callback; }
	public void RemovePreChangeListener(PreChange callback) { preChangeCallbacks -= callback; }
	
	//Object with destination parameters
	private Destination dest;

	//Current level
	private string curLevel = string.Empty;
	//true if scene should be included in current scene, false if existing should be replaced
	private bool isLoadingAdditive = true;
	
	//Pre change callbacks, passed on to all levels
	private PreChange preChangeCallbacks = null;
	
	//Hero controller
	private HeroController hero = null;

	//Found on the fade object, only present at Game and Game_Start scenes
	private FadeController fadeController = null;
	
	//Two update cycles pending after we need to (re)load a level
	private int updateHeroPending = 0;

	//Do we a have door with same name as this fromLevel?
	private string FindDoorName(string fromLevel)
	{
		ClickableDoor[] doors = (ClickableDoor[])FindObjectsOfType(typeof(ClickableDoor));
		foreach (ClickableDoor door in doors)
		{
			if (door.levelName == fromLevel)
			{
				return door.name;
			}
		}
		
		//Ok, we really don't have any
		return string.Empty;
	}

	public string GetCurLevel()
	{
		return curLevel;
	}
	
	// Use this for initialization
	void Awake ()
	{
		//Find fade controller and register for its broadcast messages
		GameObject fadeObject = GameObject.Find("fade");
		if (fadeObject)
		{
			fadeController = fadeObject.GetComponent<FadeController>();
			if (fadeController)
			{
				//It's time to load the level now, when faded away
				fadeController.AddFadeDoneListener(LoadNewLevelDelayed);
			}
			else
			{
				Debug.Log("Could not find FadeController component on fade object");
			}
		}
		else
		{
			Debug.Log("Could not find fade object");		
		}
	}
	
	//We need to call this hook since Android apps leave the screen on too long even if the android 
	// app in the project properties is set to notifiy on interactions. Thus we have move this
	// to the scene controller, which is not persistent.
	void Start()
	{
		//Get screen sleep flag from persistent data and broadcast to all listening objects
		ClickableObject.ScreenKeepAlive(PersistentData.GetInt("ScreenKeepAlive") != 0);
	}

    void OnDestroy()
    {
		//Leaving me
		if (fadeController)
		{
			fadeController.RemoveFadeDoneListener(LoadNewLevelDelayed);
		}
		
		//Remove hero
		hero = null;
		
		//Destination structure
		dest = null;

		//Nulling fade controller (released from memory anyway on level switch), remove fade listener first (we are leaving, if any!)
		fadeController = null;
		//Reference to our hero controller prefab
		heroPrefab = null;
		//Our preChangeCallback stop existing at level switch, also null references to them
        preChangeCallbacks = null;
    }

	// Update is called once per frame
	void Update ()
	{
		//We need to delay a little bit waiting for other objects to have unregistered
		updateHeroPending--;
		
		if (updateHeroPending == 1)
		{
			//Clean unused asserts from memory, for example previous level
			Resources.UnloadUnusedAssets();
			//Throw some more
			System.GC.Collect();
			
			//New level: true for adding, false for normal (include will merge scenes)
			Application.LoadLevelAdditive(curLevel);
		}
		
		if (updateHeroPending == 0)
		{
			//Clean objects list only on level advananced, otherwise some icons would dissapear (break references) on warp levels (time machine warp).
			ClickableObject.Refresh();
			Resources.UnloadUnusedAssets();

			//Find the hero objects if necessary and register at input stuff (for clicking the stage)
			if (hero == null)
			{
				FindHero();
				if (!hero)
				{
					Debug.Log("Hero not found in level manager Update() method");
					return;
				}
			}
			
			//If no destination is set, bail out silently (hero is instantiated, but might have problems since leveldestination is not defined)
			if (dest == null)
			{
				Debug.Log("Cannot position player anywhere because destination not set");
				return;
			}
			
			//No match, so either use level or spawnpoint as destination (set in loop before)
			GameObject level = GameObject.Find("level");
			
			if (level)
			{
				GetComponent<MusicController>().FadeDone();
				//What if coming from title screen?
				if (dest.type == Destination.Type.USE_POS)
				{
					hero.SetPosition(dest.levelPos, dest.levelHeight, dest.dir);
					hero.Stop();
					
					//Broadcast
					this.SendMessage("SetPosition", dest.levelPos);
				}
				//Regular load?
				else
				{
					//Set position depending on door or spawn point level which hero came from
					//Correct door, or nothing (same for both third and else case)
					Transform trans = level.transform.Find("/level/doors/"+FindDoorName(dest.name));
					if (trans)
					{
						//Spawn point has to set rotation
						ClickableDoor p = trans.GetComponent<ClickableDoor>();
						if (p)
						{
							hero.SetPosition(trans.position.x + p.GetWalkToPoint(), trans.position.y, p.heroDirection);
							hero.Stop();
						}
						
						//Broadcast
						this.SendMessage("SetPosition", trans.position.x);
					}
					//No door found, use the spawn point if there is one
					else if (GameObject.FindWithTag("SPAWN_POINT"))
					{
						trans = GameObject.FindWithTag("SPAWN_POINT").transform;
						
						//Spawn point has to set rotation
						SpawnPoint s = trans.gameObject.GetComponent<SpawnPoint>();
						if (!s.disabled)
						{
							//Take direction
							s.Select();
						}
						
						hero.SetPosition(trans.position.x, trans.position.y, s.direction);
						hero.Stop();
						
						//Broadcast
						this.SendMessage("SetPosition", trans.position.x);
					}
					else
					{
						Debug.Log ("Could not find door/spawnpoint on level. Cannot position hero. dest.name: "+dest.name);
					}
				}
			}
		}
	}

	//Easy level loading parameters: just the level
	//which will be used at next gui message invokation
	public void LoadNewLevel(string newLevel, bool loadAdditive = true)
	{
		//Store destination
		dest = new Destination(curLevel);

		//Transition to new level
		curLevel = newLevel;

		//Additive level loading on or off
		isLoadingAdditive = loadAdditive;
		
		//Fade current screen out, start loading new scene when its out
		BroadcastMessage("Fade");
	}

	//Load new level
	public void LoadNewLevel(string newLevel, float heroPosition, float heroHeight, bool isFacingRight)
	{
		//Transition to new level
		curLevel = newLevel;
		//Store destination
		dest = new Destination(heroPosition, heroHeight, isFacingRight);

		//Fade current screen out, start loading new scene when its out
		BroadcastMessage("FadeAway");
	}
	
	public void LoadNewLevelDelayed()
	{
		//If loading a game level, load additive - otherwise the music is interrupted and jumps to next levels current position (title screen: menu_theme)
		if (isLoadingAdditive)
		{
			//Destroy game parts first
			GameObject level = GameObject.Find("level");
			if (level != null)
			{
				Destroy(level);
			}

			//Notify against references
			if (preChangeCallbacks != null)
			{
				//Messages to all references that will not exist at next level
				preChangeCallbacks();
			}

			//Save state (current level name), so we can start a level when we have to - warning: no fade
			PersistentData.SetString("CurrentLevel", curLevel);

			//Call update again - but i can't call even twice sometimes - don't know why - method just stops - doesn't call the 2nd time
			updateHeroPending = 2;
		}
		//Otherwise load normally (needed if we return to a menu)
		else
		{
			Application.LoadLevel(curLevel);
		}
	}

	private void FindHero()
	{
		if (hero == null)
		{
			GameObject heroObject = (GameObject)Instantiate(heroPrefab);
			heroObject.transform.position = new Vector3(0, heroObject.transform.position.y, 10);
			heroObject.name = "hero";
			
			if (heroObject)
			{
				hero = heroObject.GetComponent<HeroController>();
			}
			
			//Find input and register with new hero
			CameraInput cameraInput = this.GetComponent<CameraInput>();
			if (cameraInput)
			{
				cameraInput.FindHero();
			}
		}
	}
}
