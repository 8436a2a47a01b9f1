/*
 * Plays the clip through the main camera's MusicController when a Trigger message arrives, keyed
 * by the clip's string form, so a repeat trigger retargets the existing track.
 */
using UnityEngine;

public class TriggerMusic : MonoBehaviour
{
    public AudioClip clip = null;
    public float repeatDelay = 0f;
    public float volume = 1f;

    public void Trigger()
    {
        if(clip != null)
        {
            MusicController mc = Camera.main.GetComponent<MusicController>();
            mc.PlayMusic(clip.ToString(), clip, volume, repeatDelay);
        }
    }

    public void OnDestroy()
    {
        clip = null;
    }
}
