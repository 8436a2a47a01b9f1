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

		public void Play()
		{
			PlayOneShot(clip);
		}

		public void Stop() { }

		public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
		{
			if (clip != null)
			{
				Engine.Emit("play " + name + ": " + clip.name);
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
