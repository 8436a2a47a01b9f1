// Stand-in of the engine's sound, animation and particle components: state and reports, no playback.
namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8
	}

	public class AudioClip : Object
	{
		public float length;

		public AudioClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f, time;
		public bool loop;
		[System.NonSerialized] bool playing, heard;
		[System.NonSerialized] float until;

		// From Play until Stop, or until the clip's length has passed when it does not loop.
		public bool isPlaying
		{
			get { return playing && clip != null && (loop || Time.time < until); }
		}

		public void Play()
		{
			playing = true;
			heard = false;
			until = Time.time + (clip != null ? clip.length : 0f);
		}

		public void Stop()
		{
			playing = false;
		}

		public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
		{
			if (clip != null && volume * volumeScale > 0f)
			{
				Engine.Emit("play " + name + ": " + clip.name);
			}
		}

		// At the end of a frame: each played sound that has just become audible (playing, its source on, volume above 0).
		internal static void Report()
		{
			foreach (AudioSource a in Engine.Components<AudioSource>())
			{
				bool audible = a.isPlaying && a.enabled && a.gameObject.activeInHierarchy && a.volume > 0f;
				if (audible && !a.heard)
				{
					Engine.Emit("play " + a.name + ": " + a.clip.name);
				}
				a.heard = audible;
			}
		}
	}

	public class Animation : Behaviour
	{
		// The clip Play() plays, and how long any clip of this object runs.
		public string clip;
		public float length = 1f;
		float until = -1f;

		public bool isPlaying { get { return Time.time < until; } }

		public bool Play() { return clip != null && Play(clip); }

		public bool Play(string animation)
		{
			Engine.Emit("anim " + name + ": " + animation);
			until = Time.time + length;
			return true;
		}

		public void CrossFade(string animation, float fadeLength) { Play(animation); }

		public void Stop() { until = -1f; }
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }

		public void Simulate(float t) { }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}
}
