// Stand-in for the Unity engine (UnityEngine): the player loop that the host drives (Engine) and Time. Plain, no drawing/sound/physics.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Time
	{
		internal static double now; // kept in double so that waits of 0.1 s end on the 5th frame, however long the run
		public static float time => (float)now;
		public static float deltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1f;
	}

	/// <summary>Host side: lays out nothing itself; holds the scene, runs Awake/Start/Update and the coroutines.</summary>
	public static class Engine
	{
		public const float FrameTime = 0.02f;
		/// <summary>Raised by Reset(); stand-ins that keep static state clear it here.</summary>
		public static event Action Resetting;
		internal static readonly List<GameObject> objects = new List<GameObject>();     // live scene objects, creation order
		internal static readonly List<Component> components = new List<Component>();    // their components, creation order
		internal static bool booted;
		internal static int frame;
		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

		public static void Reset()
		{
			objects.Clear(); components.Clear(); MonoBehaviour.running.Clear();
			booted = false; frame = 0;
			Time.now = 0; Time.deltaTime = 0; Time.timeScale = 1f;
			Input.Reset(); Application.Reset(); PlayerPrefs.DeleteAll();
			Social.Active = null; Camera.main = null;
			Resetting?.Invoke();
		}

		/// <summary>Awake on every scene component in creation order (all of them before any Start).</summary>
		public static void Boot()
		{
			if (booted) return;
			booted = true;
			foreach (var c in components.ToArray()) Awake(c);
		}

		/// <summary>One frame of FrameTime seconds.</summary>
		public static void Step()
		{
			Boot();
			frame++;
			foreach (var c in components.ToArray())
				if (!c.started && Eligible(c)) { c.started = true; Send(c, "Start"); }
			Time.deltaTime = FrameTime * Time.timeScale;
			Time.now += (double)FrameTime * Time.timeScale;
			if (Time.timeScale > 0f)
				foreach (var c in components.ToArray()) if (c.started && Eligible(c)) Send(c, "FixedUpdate");
			foreach (var c in components.ToArray()) if (c.started && Eligible(c)) Send(c, "Update");
			MonoBehaviour.Resume();
			foreach (var c in components.ToArray()) if (c is Animator a && Eligible(a)) a.Advance(Time.deltaTime);
			Input.Release();
		}

		/// <summary>Step() for round(seconds / FrameTime) frames, whatever the timeScale; stops once the game asked to quit.</summary>
		public static void Run(float seconds)
		{
			for (int i = (int)Math.Round(seconds / FrameTime); i > 0 && !Application.quitRequested; i--) Step();
		}

		public static void Pause(bool paused) { foreach (var c in components.ToArray()) Send(c, "OnApplicationPause", paused); }

		public static void Quit()
		{
			foreach (var c in components.ToArray()) Send(c, "OnApplicationQuit");
			PlayerPrefs.Save();
		}

		public static GameObject Find(string name) => objects.FirstOrDefault(o => o.name == name);
		public static T FindComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();
		public static Component FindComponent(string typeName) => components.FirstOrDefault(c => c.GetType().Name == typeName);

		/// <summary>Takes go and its children out of the scene: a prefab that only Instantiate copies into it.</summary>
		public static void MakeAsset(GameObject go)
		{
			go.asset = true;
			objects.Remove(go);
			foreach (var c in go.components) components.Remove(c);
			foreach (var t in go.transform.children) MakeAsset(t.gameObject);
		}

		static bool Eligible(Component c) => !c.destroyed && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled);

		internal static void Awake(Component c)
		{
			if (c.awoken || c.destroyed) return;
			c.awoken = true;
			Send(c, "Awake");
		}

		/// <summary>Calls the message method if the script has one (private too). An exception is logged and the game goes on, as in Unity.</summary>
		internal static void Send(Component c, string name, params object[] args)
		{
			if (!(c is MonoBehaviour) || c.destroyed) return;
			var type = c.GetType();
			if (!messages.TryGetValue((type, name), out var m))
			{
				for (var t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
				messages[(type, name)] = m;
			}
			if (m == null) return;
			try { m.Invoke(c, args); }
			catch (TargetInvocationException e) { Report(e.InnerException); }
		}

		internal static void Report(Exception e) => Console.WriteLine("Exception: " + e);
	}
}
