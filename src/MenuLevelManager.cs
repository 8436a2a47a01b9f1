/*
 * Swaps menu scenes behind a fade: LoadNewLevel broadcasts Fade and records the target, and
 * LoadNewLevelDelayed, registered as the FadeController's done listener, performs the load. Two
 * frames after each load, Update refreshes ClickableObject and selects the spawn point unless it
 * is disabled. The first scene comes from the MenuScene preference, which is cleared once read, or
 * is headphone when that preference is empty.
 */
using UnityEngine;

public class MenuLevelManager : MonoBehaviour
{
    string curLevel;
    string nextLevel;
    int updatePending = 0;
    FadeController fadeController;
    bool loadAdditive = true;
    
    void Start ()
    {
        ClickableObject.ScreenKeepAlive(false);
        GameObject fade = GameObject.Find("fade");
        if (fade)
        {
            fadeController = fade.GetComponent<FadeController>();
            if (fadeController)
            {
                fadeController.AddFadeDoneListener(LoadNewLevelDelayed);
            }
            else
            {
                Debug.Log("Cannot find FadeController on fade object");
            }
        }
        else
        {
            Debug.Log("Cannot find fade object");
        }

        
        if(PersistentData.GetString("MenuScene") != string.Empty)
        {
            curLevel = PersistentData.GetString("MenuScene");
            PersistentData.SetString("MenuScene", string.Empty);
        }
        else
        {
            curLevel = "headphone";
        }
        // The first scene loads at once, because LoadNewLevelDelayed is called directly instead of
        // waiting for the fade to finish.
        LoadNewLevel(curLevel);
        LoadNewLevelDelayed();
        MusicController mc = GetComponent<MusicController>();
        mc.PlayMusic("Soundtrack4_outside_hospital");
    }
    
    void OnDestroy()
    {
        if (fadeController)
        {
            fadeController.RemoveFadeDoneListener(LoadNewLevelDelayed);
        }
        fadeController = null;
    }

    public void LoadNewLevel(string newLevel, bool lAdditive = true)
    {
        BroadcastMessage("Fade");
        if (newLevel == "game_level_root")
        {
            MusicController mc = GetComponent<MusicController>();
            mc.StopMusic();
        }
        loadAdditive = lAdditive;
        nextLevel = newLevel;
    }

    void Update()
    {
        // The counter keeps falling below zero after each load, so the refresh runs once, on the
        // second frame after LoadNewLevelDelayed sets it to 2.
        updatePending--;
        if (updatePending == 0)
        {
            ClickableObject.Refresh();
            GameObject spawnObject = GameObject.FindWithTag("SPAWN_POINT");
            if (spawnObject != null)
            {
                SpawnPoint spawn = spawnObject.GetComponent<SpawnPoint>();
                if (spawn != null && !spawn.disabled)
                    spawn.Select();
            }
        }
    }

    public void LoadNewLevelDelayed()
    {
        if (loadAdditive)
        {
            // Additive mode first destroys the object named level, so the old scene's content does
            // not pile up; curLevel changes only on this path.
            GameObject currentLevel = GameObject.Find("level");
            if (currentLevel != null)
            {
                GameObject.Destroy(currentLevel);
            }
            this.curLevel = nextLevel;
            Application.LoadLevelAdditive(nextLevel);
        }
        else
        {
            Application.LoadLevel(nextLevel);
        }
        Resources.UnloadUnusedAssets();
        updatePending = 2;
    }

    public string GetCurLevel()
    {
        return curLevel;
    }
    
}
