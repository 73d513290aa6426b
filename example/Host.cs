// The host's part of the start: turns a typed command into what Unity and the phone would do (a
// button's OnClick, the tilt, a touch, a key, time passing, the app leaving the foreground, the
// network, the remote config server's odds), and reads back one line of state. No game logic.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

public static class Host {
	static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

	public static void Command(string line){
		string[] w = line.Split (new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		switch (w [0]) {
		case "click":
			Click (w [1], w.Length > 2 ? w [2] : null);
			Engine.Step ();
			break;
		case "tilt":
			Input.acceleration = new Vector3 (float.Parse (w [1], Inv), 0, 0);
			Engine.Step ();
			break;
		case "touch":
			Input.mousePosition = new Vector3 (float.Parse (w [1], Inv), Input.mousePosition.y, 0);
			break;
		case "key":
			Input.Press ((KeyCode)Enum.Parse (typeof(KeyCode), w [1], true));
			Engine.Step ();
			break;
		case "wait":
			Engine.Run (float.Parse (w [1], Inv));
			break;
		case "pause":
			Engine.Pause (true);
			break;
		case "resume":
			Engine.Pause (false);
			Engine.Step ();
			break;
		case "net":
			Application.internetReachability = w [1] == "none" ? NetworkReachability.NotReachable
				: w [1] == "carrier" ? NetworkReachability.ReachableViaCarrierDataNetwork
				: w [1] == "lan" ? NetworkReachability.ReachableViaLocalAreaNetwork
				: throw new ArgumentException ("net none|carrier|lan");
			break;
		case "cargo":
			Evsarix.Evsarix.GetCargo () [w [1]] = new Hashtable { { "entry", new Hashtable { { "poss", int.Parse (w [2], Inv) } } } };
			break;
		default:
			throw new ArgumentException ("unknown command: " + w [0]);
		}
	}

	/// <summary>
	/// What a button's OnClick does: calls Type.Method on the scene's component, with the argument
	/// as an int, float, bool, string, or the scene object of that name.
	/// </summary>
	static void Click(string target, string arg){
		int dot = target.IndexOf ('.');
		Component c = Engine.FindComponent (target.Substring (0, dot));
		if (c == null)
			throw new ArgumentException ("no component " + target.Substring (0, dot));
		foreach (MethodInfo m in c.GetType ().GetMethods (BindingFlags.Public | BindingFlags.Instance)) {
			ParameterInfo[] ps = m.GetParameters ();
			if (m.Name != target.Substring (dot + 1) || ps.Length != (arg == null ? 0 : 1))
				continue;
			object value = null;
			if (arg != null && !TryConvert (arg, ps [0].ParameterType, out value))
				continue;
			m.Invoke (c, arg == null ? null : new[] { value });
			return;
		}
		throw new ArgumentException ("no method " + target + (arg == null ? "()" : "(" + arg + ")"));
	}

	static bool TryConvert(string arg, Type type, out object value){
		value = null;
		if (type == typeof(string)) {
			value = arg;
		} else if (type == typeof(int) || type == typeof(float) || type == typeof(bool)) {
			try {
				value = Convert.ChangeType (arg, type, Inv);
			} catch (FormatException) {
			}
		} else if (typeof(GameObject).IsAssignableFrom (type)) {
			value = Engine.Find (arg);
		} else if (typeof(Component).IsAssignableFrom (type)) {
			GameObject go = Engine.Find (arg);
			if (go != null)
				value = typeof(GameObject).GetMethod ("GetComponent", Type.EmptyTypes).MakeGenericMethod (type).Invoke (go, null);
		}
		return value != null;
	}

	/// <summary>
	/// Game time, Situation, play mode, the round's score, the best, the rider's speed and position,
	/// and the panels and dialogs showing.
	/// </summary>
	public static string State(){
		GameController gc = GameController.instance;
		CharacterMovement cm = CharacterMovement.instance;
		List<string> showing = new List<string> ();
		foreach (CanvasGroup panel in new[] { gc.MainPanel, gc.TutorialPanel, gc.SettingPanel, gc.ResultPanel, gc.ContinPanel, gc.PausePanel, gc.Pause2Panel, gc.QuitPanel })
			if (panel.gameObject.activeSelf && panel.alpha > 0)
				showing.Add (panel.name);
		foreach (GameObject dialog in new[] { gc.RestoreSuccess, gc.RestoreFail, gc.PS, gc.PF, gc.PC, gc.Rate, gc.NoInternetPanel.gameObject })
			if (dialog.activeSelf)
				showing.Add (dialog.name);
		return string.Format (Inv, "[{0:0.00}s] situation {1} mode {2} score {3} best {4} speed {5:0.000} rider ({6:0.0}, {7:0.0}) showing {8}",
			Time.time, gc.Situation, Array.IndexOf (gc.gamePlay, true), cm.Score, PlayerPrefs.GetInt ("Score"), cm.speed,
			cm.transform.position.x, cm.transform.position.y, string.Join (" ", showing));
	}
}
