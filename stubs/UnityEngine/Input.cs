// Stand-in for the Unity engine (UnityEngine): Input, Gyroscope and KeyCode, all set by the host. No devices.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { Escape = 27, A = 97, Z = 122 }

	public class Gyroscope
	{
		public bool enabled;
		public Quaternion attitude { get; set; } = Quaternion.identity;
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		public static Vector3 acceleration { get; set; }
		public static Vector3 mousePosition { get; set; }
		public static Gyroscope gyro { get; private set; } = new Gyroscope();
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		/// <summary>Host: the key is down during the next Step() only.</summary>
		public static void Press(KeyCode key) => down.Add(key);

		internal static void Release() => down.Clear();
		internal static void Reset()
		{
			down.Clear();
			acceleration = mousePosition = Vector3.zero;
			gyro = new Gyroscope();
		}
	}
}
