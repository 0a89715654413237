// Stand-in for Unity's engine: AudioClip, AudioSource and AudioListener. No sound is made: a
// source keeps its clip, volume, pitch and loop, and its play time runs with the frames.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		internal float clipLength;

		/// <summary>For the host: a clip of `length` seconds.</summary>
		public AudioClip(string name, float length)
		{
			this.name = name;
			clipLength = length;
			isAsset = true;
		}

		public float length
		{
			get { return clipLength; }
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public float pitch = 1;
		public bool loop;
		public bool playOnAwake = true;
		public float time;
		bool playing;
		/// <summary>How often Play was called, for a run to read back.</summary>
		public int plays;

		public bool isPlaying
		{
			get { return playing; }
		}

		public void Play()
		{
			playing = clip != null;
			time = 0;
			plays++;
		}

		public void Stop()
		{
			playing = false;
			time = 0;
		}

		internal void Advance(float dt)
		{
			if (!playing)
				return;
			time += dt * pitch;
			if (time < clip.length)
				return;
			if (loop && clip.length > 0)
				time %= clip.length;
			else
				Stop();
		}
	}

	public class AudioListener : Behaviour
	{
		internal static bool paused;
		internal static float listenerVolume = 1;

		public static bool pause
		{
			get { return paused; }
			set { paused = value; }
		}

		public static float volume
		{
			get { return listenerVolume; }
			set { listenerVolume = value; }
		}
	}
}
