// Stand-in for the Spine runtime (Spine, Spine.Unity): SkeletonAnimation and its AnimationState tracks; timing only, no skeleton or drawing.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>A Spine skeleton component: its tracks advance by Time.deltaTime x timeScale each frame.</summary>
public class SkeletonAnimation : MonoBehaviour
{
	public float timeScale = 1f;
	/// <summary>Host: animation lengths in seconds by name (the art is missing; 1 s when absent).</summary>
	public Dictionary<string, float> lengths = new Dictionary<string, float>();
	Spine.AnimationState _state;

	public Spine.AnimationState state
	{
		get { return _state ?? (_state = new Spine.AnimationState(n => lengths != null && lengths.ContainsKey(n) ? lengths[n] : 1f)); }
	}

	void Update() { state.Update(Time.deltaTime * timeScale); }
}

namespace Spine.Unity { internal static class Marker { } } // exists for the game's `using Spine.Unity`

namespace Spine
{
	/// <summary>One animation playing on a track.</summary>
	public class TrackEntry
	{
		public string Name;
		public bool Loop;
		public float Time, Length;
	}

	public class AnimationState
	{
		readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();
		readonly System.Func<string, float> lengthOf;

		public AnimationState(System.Func<string, float> lengthOf) { this.lengthOf = lengthOf; }

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			return tracks[trackIndex] = new TrackEntry { Name = animationName, Loop = loop, Length = lengthOf(animationName) };
		}

		/// <summary>The entry playing on the track, or null when it is empty.</summary>
		public TrackEntry GetCurrent(int trackIndex)
		{
			TrackEntry e;
			return tracks.TryGetValue(trackIndex, out e) ? e : null;
		}

		public void ClearTracks() { tracks.Clear(); }

		/// <summary>Advances every track; a non-looping animation that reaches its length leaves its track empty.</summary>
		public void Update(float delta)
		{
			foreach (var kv in tracks.ToList())
			{
				kv.Value.Time += delta;
				if (!kv.Value.Loop && kv.Value.Time >= kv.Value.Length - 1e-4f) tracks.Remove(kv.Key);
			}
		}
	}
}
