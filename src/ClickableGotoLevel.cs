using UnityEngine;

public class ClickableGotoLevel : ClickableObject
{
	public bool resetGame = false;
	public bool endGame = false;
	public Object levelToLoad; 
	
	public string levelName;
	public bool loadAdditive = true;
	
	public override void OnDestroy()
	{
		base.OnDestroy();
		levelToLoad = null;
	}
	
	protected override void Start()
	{
		base.Start();
	}
	
	public override bool Select()
	{
		// The base click runs first, so the click is logged and this object's comment and commands
		// start before the level change is requested.
		base.Select();
		
		if(levelName.StartsWith("http://")) 
		{
			// levelName is a URL. Load it in a browser
			Application.OpenURL(levelName);
			return true;
		}
		
		if(resetGame) 
		{
			PersistentData.ResetGame();
		}
		
		if(endGame) 
		{
			PersistentData.SetString("MenuScene", "credits");
		}
			
		// Try to find both level managers
		MenuLevelManager menu = Camera.main.GetComponent<MenuLevelManager>(); 
		if(menu) 
		{
			menu.LoadNewLevel(levelName, loadAdditive);
		}
		else 
		{ 
			// Main level manager
			LevelManager level = Camera.main.GetComponent<LevelManager>(); 
			if(level != null) 
			{
				level.LoadNewLevel(levelName, loadAdditive);
			}
			else 
			{
				Debug.Log("Could not find a level manager");
			}
		}	
		
		// Returns true even when no level manager was found.
		return true;	
	}

	/// <summary>
	/// Left empty so this object shows no "What is" hover message.
	/// </summary>
	public override void Scroll( Vector2 fingerPos )
	{
	}
}
