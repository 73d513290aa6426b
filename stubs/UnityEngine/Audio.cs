// Stand-in for the Unity engine (UnityEngine): AudioSource and AudioClip. Plain holders, no sound.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		/// <summary>Seconds; set by the scene (0 = plays until stopped).</summary>
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool mute;
		public float volume = 1f;
		bool played;
		float start;
		public void Play() { played = true; start = Time.time; }
		public void Stop() { played = false; }
		/// <summary>From Play until Stop or until the clip's length has passed on Time.time.</summary>
		public bool isPlaying => played && (clip == null || clip.length <= 0f || Time.time - start < clip.length);
	}
}
