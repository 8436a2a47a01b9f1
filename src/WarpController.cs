/*
 * Toggles the game between PAST and FUTURE and hides the other era's layer from the main camera
 * and from CameraInput. On its first Update it restores a saved FUTURE with an instantaneous warp,
 * which skips saving, the hero warp and the flash.
 */
using UnityEngine;

public class WarpController : MonoBehaviour
{
    public enum GameTime
    {
        PAST,
        FUTURE
    }
    GameTime gameTime = GameTime.PAST;
    int layerMask;
    bool isInitialized = false;

    void Start()
    {
    }

    void Update()
    {
        if (!isInitialized)
        {
            isInitialized = true;

            if (PersistentData.GetInt("gameTime") == (int)GameTime.FUTURE)
            {
                Warp(true);
            }
        }
    }

    public void Warp(bool instantaneous = false)
    {
        gameTime = (gameTime == GameTime.PAST) ? GameTime.FUTURE : GameTime.PAST;
        GetComponent<MusicController>().Warp(gameTime);

        if (!instantaneous)
        {
            PersistentData.SetInt("gameTime", (int)gameTime);

            HeroController hero = GameObject.Find("hero").GetComponent<HeroController>();
            hero.Warp();

            BroadcastMessage("Flash");
        }

        if (gameTime == GameTime.FUTURE)
        {
            layerMask = 1 << 8;
        }
        else
        {
            layerMask = 1 << 9;
        }

        // In FUTURE layer 8 is hidden and in PAST layer 9; the inverted mask keeps every other
        // layer.
        layerMask = ~layerMask; //Invert
        Camera.main.cullingMask = layerMask;

        Camera.main.GetComponent<CameraInput>().SetLayerMask(layerMask);
    }

    /// <summary>
    /// Returns the era that the next Warp would switch to.
    /// </summary>
    public GameTime GetNextGameTime()
    {
        return (gameTime == GameTime.PAST) ? GameTime.FUTURE : GameTime.PAST;
    }

    public GameTime GetGameTime()
    {
        return gameTime;
    }

}
