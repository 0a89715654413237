// Stand-in for Unity's engine: the legacy Animation component with its clips and states. Nothing
// is animated: it keeps which clip plays, for how long (the clip's length at the state's speed,
// in scaled time) and what is queued. Animation events are not fired; the caller calls the method
// that such an event would call.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		internal float clipLength;
		internal WrapMode mode;

		/// <summary>For the host: a clip as the scene's animation would hold it.</summary>
		public AnimationClip(string name, float length, WrapMode wrapMode)
		{
			this.name = name;
			clipLength = length;
			mode = wrapMode;
			isAsset = true;
		}

		public float length
		{
			get { return clipLength; }
		}

		public WrapMode wrapMode
		{
			get { return mode; }
		}
	}

	public class AnimationState
	{
		internal AnimationClip clip;
		public float speed = 1;
		public WrapMode wrapMode;

		public string name
		{
			get { return clip.name; }
		}
	}

	public class Animation : Behaviour, IEnumerable
	{
		/// <summary>The default clip, played by Play().</summary>
		public AnimationClip clip;
		List<AnimationState> states = new List<AnimationState>();
		AnimationState current;
		float currentTime;
		List<AnimationState> queue = new List<AnimationState>();

		/// <summary>For the host: adds a clip under its own name; the first becomes the default clip.</summary>
		public void AddClip(AnimationClip newClip)
		{
			AnimationState state = new AnimationState();
			state.clip = newClip;
			state.wrapMode = newClip.wrapMode;
			states.Add(state);
			if (clip == null)
				clip = newClip;
		}

		public AnimationState this[string name]
		{
			get
			{
				foreach (AnimationState s in states)
					if (s.name == name)
						return s;
				return null;
			}
		}

		public IEnumerator GetEnumerator()
		{
			return states.ToArray().GetEnumerator();
		}

		public int GetClipCount()
		{
			return states.Count;
		}

		public bool isPlaying
		{
			get { return current != null; }
		}

		public bool IsPlaying(string name)
		{
			return current != null && current.name == name;
		}

		public bool Play()
		{
			return clip != null && Play(clip.name);
		}

		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if (state == null)
				return false;
			queue.Clear();
			Begin(state);
			return true;
		}

		public void CrossFade(string animation)
		{
			Play(animation);
		}

		public void CrossFade(string animation, float fadeLength)
		{
			Play(animation);
		}

		public AnimationState PlayQueued(string animation)
		{
			AnimationState state = this[animation];
			if (state == null)
				return null;
			if (current == null)
				Begin(state);
			else
				queue.Add(state);
			return state;
		}

		public AnimationState CrossFadeQueued(string animation)
		{
			return PlayQueued(animation);
		}

		public void Stop()
		{
			current = null;
			queue.Clear();
		}

		void Begin(AnimationState state)
		{
			current = state;
			currentTime = 0;
		}

		internal void Advance(float dt)
		{
			if (current == null)
				return;
			currentTime += dt * current.speed;
			if (current.wrapMode == WrapMode.Loop || currentTime < current.clip.length)
				return;
			float over = currentTime - current.clip.length;
			current = null;
			if (queue.Count > 0)
			{
				Begin(queue[0]);
				queue.RemoveAt(0);
				currentTime = over;
			}
		}
	}
}
