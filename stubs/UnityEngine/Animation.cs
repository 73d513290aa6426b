// Stand-in for the Unity engine (UnityEngine): Animator (plays the clips the scene gives it) and the legacy Animation (records only). Plain, no drawing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// The scene's animation assets are missing, so the host gives each Animator its clips: a length and what
	/// the clip sets at a normalized time. While enabled on an active object, each frame the clip advances by
	/// deltaTime x speed and its value is written, the last one again and again once the clip has ended.
	/// </summary>
	public class Animator : Behaviour
	{
		public float speed = 1f;
		readonly Dictionary<string, (float length, Action<float> sample)> clips = new Dictionary<string, (float, Action<float>)>();
		string state;
		float t;

		public void AddClip(string name, float length, Action<float> sample) => clips[name] = (length, sample);

		/// <summary>Starts the state from its beginning, unless it is the state already playing (then it goes on, as in Unity).</summary>
		public void Play(string stateName)
		{
			if (stateName == state) return;
			state = stateName;
			t = 0f;
		}

		internal void Forget() => state = null;

		internal void Advance(float deltaTime)
		{
			if (state == null || !clips.TryGetValue(state, out var clip)) return;
			t += deltaTime * speed;
			clip.sample(clip.length > 0f ? Mathf.Clamp01(t / clip.length) : 1f);
		}
	}

	public class AnimationState
	{
		public float speed = 1f;
		public float normalizedTime;
	}

	/// <summary>Legacy Animation: keeps what the scripts ask for; `playing` tells the host which clip was last played.</summary>
	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		string first;
		public string playing;
		public bool isPlaying => playing != null;

		public AnimationState this[string name]
		{
			get
			{
				if (!states.TryGetValue(name, out var s)) { states[name] = s = new AnimationState(); first ??= name; }
				return s;
			}
		}
		/// <summary>Plays the default clip: here the first one the scripts or the host named.</summary>
		public bool Play() => Play(first ?? "");
		public bool Play(string animation) { playing = animation; return true; }
		public void Stop() => playing = null;
		public void Rewind() { foreach (var s in states.Values) s.normalizedTime = 0f; }
	}
}
