// Stand-in for the Unity engine (UnityEngine): Application, Screen, NetworkReachability, SleepTimeout, ScreenOrientation, Resources, Debug. Plain, no device.
using System;

namespace UnityEngine
{
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>Set by the host; online (local network) after Reset.</summary>
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static bool isEditor => false;
		/// <summary>Host: set once the game called Quit().</summary>
		public static bool quitRequested;
		public static void Quit() => quitRequested = true;

		internal static void Reset()
		{
			targetFrameRate = -1;
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			quitRequested = false;
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
			Screen.orientation = ScreenOrientation.Portrait;
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1, SystemSetting = -2;
	}

	public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, Landscape = 3 }

	public static class Screen
	{
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
	}

	public static class Resources
	{
		/// <summary>Nothing is loaded here, so nothing to unload.</summary>
		public static void UnloadUnusedAssets() { }
	}

	/// <summary>Writes to standard output.</summary>
	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
		public static void LogError(object message) => Console.WriteLine("Error: " + message);
	}
}
