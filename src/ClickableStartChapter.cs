/*
 * A chapter card's start button: when selected, it clears saved progress, stores the chosen
 * chapter, level and time period, and loads the game root scene. ChapterSelector fills in its
 * fields.
 */
using UnityEngine;

public class ClickableStartChapter : ClickableObject
{
	public string levelName = string.Empty;
	public int chapterNumber;

	public WarpController.GameTime gameTime;

    public string gameRootSceneName = "game_level_root";

	public override void OnDestroy()
	{
		base.OnDestroy();
	}

    protected override void Start() {}

    public override bool Select()
    {
    	// The reset has to come first, otherwise it could wipe the values written just after it.
    	PersistentData.ResetGame();
    	PersistentData.SetInt("CurrentChapter", chapterNumber);
        PersistentData.SetString("CurrentLevel", levelName);
        PersistentData.SetInt("gameTime", (int)gameTime);

        // The root scene is loaded through the MenuLevelManager on the main camera. It presumably
        // reads CurrentLevel and gameTime from PersistentData.
        Camera.main.GetComponent<MenuLevelManager>().LoadNewLevel(gameRootSceneName, false);
        return true;
    }

    public override void Scroll(Vector2 fingerPos) {}
}
