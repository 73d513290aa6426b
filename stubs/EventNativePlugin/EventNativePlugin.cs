// Stand-in for the native notification/share plugin (EventNativePlugin): keeps scheduled reminders and prints shares; nothing reaches the OS.
using System.Collections.Generic;
using UnityEngine;

public class EventNativePlugin : MonoBehaviour
{
	public class Reminder
	{
		public string title, message;
		public int seconds;
	}

	/// <summary>Host-readable: reminders scheduled, texts shared, whether notification permission was asked.</summary>
	public static readonly List<Reminder> reminders = new List<Reminder>();
	public static readonly List<string> shared = new List<string>();
	public static bool permissionAsked;

	static EventNativePlugin()
	{
		Engine.Resetting += () => { reminders.Clear(); shared.Clear(); permissionAsked = false; };
	}

	/// <summary>Schedules a local notification `seconds` from now (the last four values are kept by the OS only).</summary>
	public static void AddNoticfication(string title, string message, int seconds, int badge, bool sound, bool vibrate, bool repeat)
	{
		reminders.Add(new Reminder { title = title, message = message, seconds = seconds });
		Debug.Log("Notification in " + seconds + " s: " + title + ": " + message);
	}

	public static void CancelAllNoticefication() { reminders.Clear(); }

	public static int CheckNoticficationNum() { return reminders.Count; }

	public static void EnableNoticfication()
	{
		permissionAsked = true;
		Debug.Log("Notification permission asked");
	}

	public static void Share(string title, string text)
	{
		shared.Add(text);
		Debug.Log("Share " + title + ": " + text);
	}
}
