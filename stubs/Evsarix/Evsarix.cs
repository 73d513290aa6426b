// Stand-in for the Evsarix SDK (ads, analytics, store): the callback registry, remote cargo, events and takeovers (video/interstitial ads), Hashtable helpers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Evsarix.Takeover;

namespace Evsarix.Unity { internal static class Marker { } }              // these exist for the game's usings
namespace Evsarix.Taboola { internal static class Marker { } }
namespace Evsarix.AppStatus { internal static class Marker { } }
namespace Evsarix.UserReAcquisition { internal static class Marker { } }

namespace Evsarix
{
	/// <summary>Marker for objects that take SDK callbacks.</summary>
	public interface IEvsarixCallback { }

	public static class Evsarix
	{
		static readonly List<object> callbacks = new List<object>();
		static readonly Hashtable cargo = new Hashtable();

		static Evsarix() { Engine.Resetting += () => { callbacks.Clear(); cargo.Clear(); }; }

		/// <summary>Keeps the callback once; banners already registered reach it at once.</summary>
		public static void AddCallback(object callback)
		{
			if (callback == null || callbacks.Contains(callback)) return;
			callbacks.Add(callback);
			BannerAd.BannerAds.Deliver(callback as BannerAd.IBannerAdCallback);
		}

		/// <summary>The remote config: always the same table, empty unless the host or a test fills it.</summary>
		public static Hashtable GetCargo() { return cargo; }

		/// <summary>A snapshot of the callbacks of a kind, in the order added.</summary>
		internal static List<T> Callbacks<T>() { return callbacks.OfType<T>().ToList(); }
	}

	/// <summary>A message from the native side: its parameters.</summary>
	public class EvsarixCallbackUnityMessage
	{
		public Hashtable Params { get; private set; }
		public EvsarixCallbackUnityMessage(Hashtable @params) { Params = @params; }
	}

	/// <summary>Typed reads of a table: a missing key (or a value of another type) gives the default passed, or null.</summary>
	public static class HashtableExtensions
	{
		static T? Num<T>(Hashtable t, string key, T? def, Func<object, T> conv) where T : struct
		{
			object v = t[key];
			if (v == null) return def;
			try { return conv(v); } catch { return def; }
		}

		public static string OptString(this Hashtable t, string key, string def = null) { return t[key] as string ?? def; }
		public static Hashtable OptTable(this Hashtable t, string key, Hashtable def = null) { return t[key] as Hashtable ?? def; }
		public static ArrayList OptArray(this Hashtable t, string key, ArrayList def = null) { return t[key] as ArrayList ?? def; }
		public static long? OptLong(this Hashtable t, string key, long? def = null) { return Num(t, key, def, Convert.ToInt64); }
		public static int? OptInt(this Hashtable t, string key, int? def = null) { return Num(t, key, def, Convert.ToInt32); }
		public static bool? OptBool(this Hashtable t, string key, bool? def = null) { return Num(t, key, def, Convert.ToBoolean); }
	}
}

namespace Evsarix.AppEvent
{
	public static class AppEvents
	{
		/// <summary>Host-readable: placements reported, and analytics events with their params, in order.</summary>
		public static readonly List<string> placements = new List<string>();
		public static readonly List<KeyValuePair<string, Hashtable>> events = new List<KeyValuePair<string, Hashtable>>();

		static AppEvents() { Engine.Resetting += () => { placements.Clear(); events.Clear(); }; }

		/// <summary>A placement: its takeover runs through every ITakeoverCallback.</summary>
		public static void Report(string name)
		{
			placements.Add(name);
			Debug.Log("Evsarix placement: " + name);
			var e = new TakeoverEvent(name);
			var cbs = global::Evsarix.Evsarix.Callbacks<ITakeoverCallback>();
			foreach (var cb in cbs) cb.OnTakeoverRequestStart(e);
			foreach (var cb in cbs) cb.OnTakeoverLoaded(e);
			foreach (var cb in cbs) cb.OnTakeoverDismiss(e);
			foreach (var cb in cbs) cb.OnTakeoveRequestEnd(e);
		}

		/// <summary>An analytics event with its params.</summary>
		public static void Report(string name, Hashtable @params)
		{
			events.Add(new KeyValuePair<string, Hashtable>(name, @params));
			var p = @params == null ? "" : string.Join(", ", @params.Keys.Cast<object>().Select(k => k + "=" + @params[k]));
			Debug.Log("Evsarix event: " + name + " {" + p + "}");
		}
	}
}

namespace Evsarix.Takeover
{
	public static class Takeovers
	{
		public static bool ShowBuiltinUI;
		static Takeovers() { Engine.Resetting += () => ShowBuiltinUI = false; }
	}

	public class TakeoverEvent
	{
		public string Placement { get; private set; }
		public TakeoverEvent(string placement) { Placement = placement; }
	}

	public class TakeoverException : Exception
	{
		public TakeoverException(string reason) : base(reason) { }
	}

	public interface ITakeoverCallback
	{
		void OnTakeoverRequestStart(TakeoverEvent takeoverEvent);
		void OnTakeoverLoaded(TakeoverEvent takeoverEvent);
		void OnTakeoverDismiss(TakeoverEvent takeoverEvent);
		void OnTakeoverFail(TakeoverEvent takeoverEvent, TakeoverException exception);
		void OnTakeoveRequestEnd(TakeoverEvent takeoverEvent);
	}
}
