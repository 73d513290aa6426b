// The start: lays out the scene that the missing Unity scene file held, runs the engine stand-in and
// takes one command a line from standard input (see README.md), printing the game's state after each.
using System;
using UnityEngine;

public static class Program {
	public static void Main(){
		Scene.Build ();
		PlayerPrefs.path = "PlayerPrefs.txt";
		PlayerPrefs.Load ();
		Engine.Boot ();
		Engine.Step ();
		Console.WriteLine (Host.State ());
		string line;
		while (!Application.quitRequested && (line = Console.ReadLine ()) != null) {
			line = line.Trim ();
			if (line == "" || line.StartsWith ("#"))
				continue;
			if (line == "quit")
				break;
			try {
				Host.Command (line);
			} catch (Exception e) {
				Console.WriteLine ("error: " + (e.InnerException ?? e).Message);
			}
			Console.WriteLine (Host.State ());
		}
		Engine.Quit ();
	}
}
