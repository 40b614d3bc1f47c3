// Stand-in for the Unity engine: Animation with named clips. Clips have a length and no curves; a
// playing state's time moves by its speed each frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class AnimationClip : Object
	{
		public float length = 1f;
	}

	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float time;
		public float speed = 1f;
		public bool enabled;
		public float length { get { return clip.length; } }
	}

	public class Animation : Behaviour
	{
		public WrapMode wrapMode;
		List<AnimationClip> clips = new List<AnimationClip>();
		List<string> clipNames = new List<string>();
		[NonSerialized] Dictionary<string, AnimationState> states;

		public void AddClip(AnimationClip clip, string newName)
		{
			clips.Add(clip);
			clipNames.Add(newName);
			states = null;
		}

		Dictionary<string, AnimationState> States
		{
			get
			{
				if (states == null)
				{
					states = new Dictionary<string, AnimationState>();
					for (int i = 0; i < clips.Count; i++)
						states[clipNames[i]] = new AnimationState { name = clipNames[i], clip = clips[i] };
				}
				return states;
			}
		}

		public AnimationState this[string name]
		{
			get { AnimationState s; return States.TryGetValue(name, out s) ? s : null; }
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in States.Values) if (s.enabled) return true;
				return false;
			}
		}

		/// <summary>Plays the clip from its state's time and stops the others.</summary>
		public bool Play(string name)
		{
			AnimationState s = this[name];
			if (s == null) return false;
			foreach (AnimationState other in States.Values) other.enabled = false;
			s.enabled = true;
			return true;
		}

		/// <summary>Stopping rewinds the clip to its start.</summary>
		public void Stop(string name)
		{
			AnimationState s = this[name];
			if (s == null) return;
			s.enabled = false;
			s.time = 0f;
		}

		internal void Tick(float dt)
		{
			foreach (AnimationState s in States.Values)
			{
				if (!s.enabled) continue;
				s.time += s.speed * dt;
				float length = s.length;
				// PingPong wraps the time back to the start just as Loop does here, while Unity
				// plays the clip forward and then backward.
				if (wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong)
				{
					if (length > 0) s.time = ((s.time % length) + length) % length;
				}
				else if (wrapMode == WrapMode.ClampForever)
				{
					s.time = Mathf.Clamp(s.time, 0f, length);
				}
				else if (s.time > length || s.time < 0f)
				{
					s.time = Mathf.Clamp(s.time, 0f, length);
					s.enabled = false;
				}
			}
		}
	}
}
