// Share and leaderboard, online-only links, the track mask and the UI helpers (J15, J16, J19, J20).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Evsarix.AppEvent;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HelperTests : Play {
	static GameController GC => GameController.instance;

	[Fact]
	public void J15_ShareAndLeaderboard(){
		PlayerPrefs.SetInt ("FirstLoginWithServices", 1); // the last launch's sign-in failed: none tried now
		Launch ();
		CPSController cps = CPSController.instance;
		// The sprite names are read back to check which leaderboard icons are shown before and
		// after a click. leaderboardShown counts the calls that reached the platform, so each
		// click must add exactly one.
		Assert.Equal ("LeaderboardHome0", cps.I1.ownImage.sprite.name);
		Do ("click ButtonAction.LeaderBoard");
		Assert.Equal (1, PlayGamesPlatform.leaderboardShown);
		Assert.Equal ("LeaderboardHome2 LeaderboardResult2", cps.I1.ownImage.sprite.name + " " + cps.I2.ownImage.sprite.name);
		Do ("click ButtonAction.LeaderBoard");
		Assert.Equal (2, PlayGamesPlatform.leaderboardShown);

		StartRound ();
		Do ("wait 60"); // a level rider falls: the result panel
		Assert.Equal (3, GC.Situation);
		Do ("click ButtonAction.share");
		// Assert.Single demands exactly one share, and the message must open with the round's
		// score.
		Assert.StartsWith ("OMG! I Scored " + GC.Score + " points", Assert.Single (EventNativePlugin.shared));
		Assert.True (GC.Score > 0);
	}

	[Fact]
	public void J16_OnlineOnlyLinks(){
		Launch ();
		Do ("click EvsarixSetup.CustomerSupport", "click EvsarixSetup.PrivacyPolicy", "click EvsarixSetup.MoreApp", "click EvsarixSetup.Tapjoy offerwall");
		// Online, each link reports one placement in click order; TakeLast checks only the newest
		// four, since launch may report others.
		Assert.Equal (new[] { "customersupport", "privacypolicy", "moreapps", "offerwall" }, AppEvents.placements.TakeLast (4));
		int reported = AppEvents.placements.Count;
		GameObject main = GC.MainPanel.gameObject, noInternet = EvsarixSetup.instance.NoInternet;
		Do ("net none");
		// Offline, each opener must swap the main panel for the no-internet panel. Key A's panel
		// is closed through its own button, the others with Escape, and either way the main panel
		// must return.
		foreach (string open in new[] { "click EvsarixSetup.CustomerSupport", "click EvsarixSetup.PrivacyPolicy", "click EvsarixSetup.MoreApp", "click ButtonAction.share", "key A" }) {
			Do (open);
			Assert.True (noInternet.activeSelf && !main.activeSelf, open);
			Do (open == "key A" ? "click EvsarixSetup.PopUpWarningInternet false" : "key Escape");
			Assert.True (!noInternet.activeSelf && main.activeSelf, open);
		}
		// Offline, no placement is reported and nothing is shared.
		Assert.Equal (reported, AppEvents.placements.Count);
		Assert.Empty (EventNativePlugin.shared);
	}

	[Fact]
	public void J19_TrackMask(){
		Launch ();
		DynamicTexture dt = new GameObject ("Mask").AddComponent<DynamicTexture> ();
		dt.MaskPanel = new GameObject ("MaskPanel").AddComponent<Image> ();
		Do ("wait 0.02");
		Assert.NotNull (dt.MaskPanel.sprite); // the first pass, over the zero points, stops at the last list
		// two lists of points 2 apart, level at 10 to x 40, down to -10 at x 60, up to 5 at x 88
		for (int g = 0; g < 62; g++)
			dt.UpdateLine (g / 31, g % 31, new Vector2 (g <= 20 ? g * 2 : g * 2 + 18, g <= 20 ? 10 : g < 35 ? -10 : 5));
		dt.UpdateTexture (0);
		Texture2D mask = dt.MaskPanel.sprite.texture;
		// Counts the white pixels from row 0 up a column, requires every row above them up to 500
		// to be clear, and returns the topmost white row.
		Func<int, int> top = x => {
			int n = Enumerable.Range (0, 500).TakeWhile (y => mask.GetPixel (x, y) == Color.white).Count ();
			Assert.True (Enumerable.Range (n, 500 - n).All (y => mask.GetPixel (x, y) == Color.clear), "column " + x);
			return n - 1;
		};
		// The expected rows fit row = 250 + 10 × height with column = 10 × x. Height 10 gives 350,
		// -10 gives 150 and 5 gives 300; column 830 is x 83, still on the -10 run that lasts to x
		// 86.
		Assert.Equal (new[] { 350, 350, 150, 150, 150, 300 }, new[] { top (0), top (100), top (700), top (790), top (830), top (950) });
		// On the slope from (40, 10) to (60, -10), column 500 is x 50 at height 0, so row 250 =
		// 750 − 500. The band of ±3 allows for how the slope is rasterised.
		Assert.All (new[] { 450, 500, 550 }, x => Assert.InRange (top (x), 747 - x, 753 - x));
	}

	[Fact]
	public void J20_UIHelpers(){
		Launch ();
		ScaleTarget bar = GC.barOnce;
		GC.ContinPanel.gameObject.SetActive (true); // as the continue offer shows it
		Do ("click ScaleTarget.TargetScale 0.5", "click ScaleTarget.TargetScale 0.8");
		// Right after the second call the bar has only begun to grow toward 0.8; three seconds
		// later it has arrived.
		Assert.Equal (0.08f, bar.mySelf.localScale.x, 3);
		Do ("wait 3");
		Assert.Equal (0.8f, bar.mySelf.localScale.x, 2);
		// The head must sit 400 units right of the bar's anchored x once the bar is full size.
		Assert.Equal (400 + bar.mySelf.anchoredPosition.x, bar.head.anchoredPosition.x, 0);
		GC.ContinPanel.gameObject.SetActive (false);

		Do ("click CharacterMovement.StartCoroutine Tutorial", "wait 0.2");
		ButtonPosition bp = Engine.FindComponent<ButtonPosition> ();
		Do ("click ButtonPosition.ChangePosition true");
		Assert.Equal (200, bp.own.position.x);
		Do ("click ButtonPosition.ChangePosition false", "click ButtonPosition.ChangePositionSmooth UnlockButtonShown");
		// Right after the smooth move starts the button is at 80, and within one second it must be
		// back at 200.
		Assert.Equal (80, bp.own.position.x, 3);
		Do ("wait 1");
		Assert.Equal (200, bp.own.position.x, 0);
		string offered = ChangeCharacter.instance.chooseCharacter;
		Do ("click ButtonPosition.unlockChar");
		// Unlocking the offered character must both save it and make it the rider the sound
		// manager uses.
		Assert.Equal (1, PlayerPrefs.GetInt ("CharacterState" + offered));
		Assert.Equal (offered, SoundManager.instance.choosingNum.ToString ());

		Transform hint = Engine.Find ("Hint").transform;
		List<float> pulse = new List<float> ();
		for (int i = 0; i < 60; i++) {
			Do ("wait 0.1");
			pulse.Add (hint.localScale.y);
		}
		int low = pulse.IndexOf (0);
		// The hint's y scale must fall to exactly 0 at some sample after the first, be lower
		// halfway there than at the start, and later grow back to 1.
		Assert.True (low > 0 && pulse [0] > pulse [low / 2] && pulse.Skip (low).Max () == 1, string.Join (" ", pulse));

		Engine.Find ("DebugRect").transform.position = new Vector3 (12, 34, 0);
		// Debug output goes to the console here, so it is captured in a StringWriter. The finally
		// restores the console even when a click throws, so later tests still print.
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter ();
		Console.SetOut (log);
		try {
			Do ("click ClickDebug.DebugLog", "click DebugUse.DebugString hello there", "click DebugUse.DebugRectTransform");
		} finally {
			Console.SetOut (console);
		}
		// Each expected text must appear as a whole line. The position is printed with Vector3's
		// one-decimal invariant format.
		Assert.All (new[] { "You Clicked.", "hello there", "(12.0, 34.0, 0.0)" }, line => Assert.Contains (line + Environment.NewLine, log.ToString ()));
	}
}
