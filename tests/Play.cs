// Test helper: builds the scene through the start (example/) and drives it with the start's commands.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

public abstract class Play {
	protected static GameController Gc => GameController.instance;

	/// <summary>Lays out a fresh scene with a fixed random sequence; Launch wakes it.</summary>
	protected Play(){
		Scene.Build ();
		Random.InitState (7);
		// A new launch starts with the controller's statics as declared.
		EvsarixController.adView = null;
		typeof(EvsarixController).GetField ("showingBanner", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue (null, true);
	}

	protected static void Launch(){
		Engine.Boot ();
		Engine.Step ();
	}

	protected static void Do(params string[] commands){
		foreach (string command in commands)
			Host.Command (command);
	}

	/// <summary>Home tap, then the start panel's tap: a round is under way.</summary>
	protected static void StartRound(){
		Do ("click CharacterMovement.StartCoroutine Tutorial", "wait 0.2", "click CharacterMovement.CloseTutorial", "wait 1");
	}

	/// <summary>
	/// A good player: leans back where the path ahead rises, forward where it falls, and rides level
	/// where it is flat.
	/// </summary>
	protected static void Ride(float seconds){
		CharacterMovement cm = CharacterMovement.instance;
		float tilt = 0;
		for (int frame = 0; frame < seconds / Engine.FrameTime; frame++) {
			List<Vector3> path = cm.path;
			if (path.Count > 3 && !cm.death) {
				float a = cm.calculateAnagle (path [0], path [1]), b = cm.calculateAnagle (path [1], path [2]);
				float slope = System.Math.Abs (b) > 10 ? b : a;
				if (slope > 10)
					tilt = -0.5f;
				else if (slope < -10)
					tilt = 0.5f;
				else if (System.Math.Abs (a) < 1 && System.Math.Abs (b) < 1)
					tilt = 0;
			}
			Do ("tilt " + tilt.ToString (System.Globalization.CultureInfo.InvariantCulture));
		}
	}
}
