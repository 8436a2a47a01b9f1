/*
 * Plays two kinds of audio. Named music tracks each get their own AudioSource on this object, are
 * kept in a dictionary by name and are faded toward a target volume in Update; StopMusic marks
 * them dead, and Update fades those out, destroys their sources and drops their entries. The level
 * ambience plays on the component's audio source: Warp stores the era and lets FadeDone choose the
 * level's past or future clip. The fade change listener registered in Start lowers the ambience
 * volume as the fade progresses.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))]
public class MusicController : MonoBehaviour
{
    /// <summary>
    /// Starts playing at volume 0, and Update raises it toward volume. With a nonzero repeat delay
    /// the clip does not loop and is replayed every clip length plus delay seconds.
    /// </summary>
    class Track
    {
        public AudioSource music = null;
        public float timeLeft = 0f;
        public float repeatDelay = 0f;
        public bool isAlive = true;
        public float volume = 0f;
        
        public Track(GameObject gameObject, string trackName, float newDelay, float newVolume, AudioClip clip = null)
        {
            isAlive = true;
            
            music = gameObject.AddComponent<AudioSource>();
            if(clip == null)
            {
                music.clip = Resources.Load(trackName) as AudioClip;
            }
            else
            {
                music.clip = clip;
            }
            music.loop = (newDelay == 0);
            music.volume = 0f;
            repeatDelay = newDelay;
            volume = newVolume;
            // A 30 s clip with repeatDelay 5 gives timeLeft 35, so Update restarts it 35 s after
            // each start.
            timeLeft = music.clip.length + repeatDelay;
            music.Play();
        }
    }
    
    const float VOLUME_SPEED = 1f;
    Dictionary<string, Track > tracks = new Dictionary<string, Track>();
    WarpController.GameTime gameTime;
    FadeController fadeController;
    
    void Start()
    {
        GameObject fade = GameObject.Find("fade");
        if (fade)
        {
            fadeController = fade.GetComponent<FadeController>();
            if (fadeController)
            {
                fadeController.AddFadeChangeListener(Fading);
            }
            else
            {
                Debug.LogError("Could not find FadeController component on fade object");
            }
        }
        else
        {
            Debug.LogError("Could not find fade object");
        }
    }

    void OnDestroy()
    {
        if (fadeController)
        {
            fadeController.RemoveFadeChangeListener(Fading);
        }
        tracks = null;
        fadeController = null;
    }

    void Update()
    {
        // Names are removed after the loop, because a Dictionary cannot be changed while it is
        // being enumerated.
        List< string> removeList = new List<string>();
        foreach(KeyValuePair<string, Track> entry in tracks)
        {
            Track track = entry.Value;
            string name = entry.Key;
            if (!track.isAlive)
            {
                // Dead tracks drop by up to VOLUME_SPEED per second, so full volume fades out in
                // one second; Min keeps the volume from going below zero.
                track.music.volume -= Mathf.Min(track.music.volume, VOLUME_SPEED * Time.deltaTime);
                if (track.music.volume <= 0f)
                {
                    GameObject.Destroy(track.music);
                    removeList.Add(name);
                }
            }
            else
            {
                // For a target of 0.5, a current volume of 1.0 and a deltaTime of 0.1, diff is
                // -0.5 and add is 0.1, so the volume becomes 0.9; the volume moves in either
                // direction and never overshoots.
                float diff = track.volume - track.music.volume;
                float add = Mathf.Min(Mathf.Abs(diff), VOLUME_SPEED * Time.deltaTime);
                track.music.volume += add * Mathf.Sign(diff);
                
                if(track.repeatDelay != 0f)
                {
                    track.timeLeft -= Time.deltaTime;
                    if (track.timeLeft <= 0f)
                    {
                        track.timeLeft = track.music.clip.length + track.repeatDelay;
                        track.music.Play();
                    }
                }
            }
        }
        foreach(string removeName in removeList)
        {
            tracks.Remove(removeName);
        }
    }

    public void Warp( WarpController.GameTime newGameTime)
    {
        gameTime = newGameTime;
        // The playback position is restored even when FadeDone switched clips, so the new era's
        // ambience continues at the same offset.
        float time = audio.time;
        FadeDone();
        audio.time = time;
        audio.volume = 1f;
    }

    public void FadeDone()
    {       
        GameObject level = GameObject.Find("level");
        if (level != null)
        {
            LevelAmbience la = level.GetComponent<LevelAmbience>();
            if (la != null)
            {
                // gameTime is PAST, the enum's first value, until Warp sets it.
                AudioClip newClip = (gameTime == WarpController.GameTime.FUTURE) ? 
                    la.ambienceFuture : la.ambiencePast;
                if (newClip != null)
                {
                    // The clip is replayed only when it changes, so the ambience does not restart
                    // when both eras use the same clip.
                    if (newClip != this.audio.clip)
                    {
                        this.audio.clip = newClip;
                        this.audio.Play();
                    }
                }
                else
                {
                    audio.Stop();
                }
            }
        }
    }

    public void Fading(float percent)
    {
        // A fade progress of 0.25 gives an ambience volume of 0.75.
        audio.volume = 1f - percent;
    }
    
    public void PlaySound(string soundName)
    {
        audio.PlayOneShot(Resources.Load(soundName) as AudioClip);
    }

    /// <summary>
    /// Calling again with a known name only retargets volume, delay and looping, and keeps a track
    /// that is fading out after StopMusic, so it never restarts or duplicates the track.
    /// </summary>
    public void PlayMusic(string trackName, float volume = 1f, float repeatDelay = 0f )
    {
        Track track = null;
        if(tracks.TryGetValue(trackName, out track))
        {
            track.isAlive = true;
            track.volume = volume;
            track.repeatDelay = repeatDelay;
            track.music.loop = (repeatDelay == 0);
        }
        else
        {
            track = new Track(gameObject, trackName, repeatDelay, volume);
            tracks.Add(trackName, track);
        }
    }
    
    public void PlayMusic(string trackName, AudioClip clip, float volume = 1f, float repeatDelay = 0f )
    {
        Track track = null;
        if(tracks.TryGetValue(trackName, out track))
        {
            track.isAlive = true;
            track.volume = volume;
            track.repeatDelay = repeatDelay;
            track.music.loop = (repeatDelay == 0);
        }
        else
        {
            track = new Track(gameObject, trackName, repeatDelay, volume, clip);
            tracks.Add(trackName, track);
        }
    }
    
    /// <summary>
    /// An empty name stops every track, and a name with no entry is ignored; stopped tracks keep
    /// their entries until Update has faded them out.
    /// </summary>
    public void StopMusic( string trackName = "")
    {
        if (trackName == string.Empty)
        {
            foreach (KeyValuePair<string, Track> entry in tracks)
            {
                entry.Value.isAlive = false;
                entry.Value.volume = 0f;
            }
        }
        else
        {
            Track track = null;
            if(tracks.TryGetValue(trackName, out track))
            {
                track.isAlive = false;
                track.volume = 0f;

            }
        }
        
    }
}
