/*
 * Checks the menu side of the game by driving a freshly built scene with text commands. It covers
 * the settings slider and mute, the back key across panels, pause and resume with saved prefs and
 * reminders, banner state per screen, the rating answers, the continue-offer rules, one dialog at
 * a time, reminders scheduled on quit, and mute at zero volume. Rounds adds helpers on top of
 * Play: EndAt fixes the continue roll by searching for a seed, Finish rides to a score and then
 * falls through to the result screen, and SetHoursBack backdates a stored time. Each test gets a
 * new scene from Play's constructor and must call Launch before any command.
 */
using System;
using System.Linq;
using Evsarix.BannerAd;
using UnityEngine;
using Xunit;

/// <summary>Helpers for the menu and character tests: round ends with a chosen roll or a ridden score.</summary>
public abstract class Rounds : Play {
	/// <summary>
	/// Stores a point in time the given number of hours before now, as DateTime text in the current
	/// culture; for example, 25 writes a time a day and an hour ago.
	/// </summary>
	protected static void SetHoursBack(string key, double hours){
		PlayerPrefs.SetString (key, DateTime.Now.AddHours (-hours).ToString ());
	}

	/// <summary>EndGame(score) as the rider's death calls it, with the continue roll fixed.</summary>
	protected static void EndAt(int roll, int score){
		// Finds the first seed whose System.Random gives roll as its first Next(0,100), then seeds
		// the engine's Random with it. The roll must lie in 0–99, because Next(0,100) returns
		// nothing else and the search would never stop.
		int seed = 0;
		while (new System.Random (seed).Next (0, 100) != roll)
			seed++;
		UnityEngine.Random.InitState (seed);
		// EndGame takes the score as its argument, and the one-second wait lets the end screen
		// settle before the asserts.
		Do ("click GameController.EndGame " + score, "wait 1");
	}

	/// <summary>In a round: rides to the score, then leans wrong until the result screen, giving up any continue.</summary>
	protected static void Finish(int score){
		// The ride is capped at 60 one-second rides and stops early once the score is reached; if
		// it is not reached, nothing fails here.
		for (int i = 0; i < 60 && CharacterMovement.instance.Score < score; i++)
			Ride (1);
		// This leans forward in half-second steps, at most 40 times, until Situation is 3. Any
		// continue panel is declined through EndGameMiddle, so an offer cannot hold the loop.
		for (int i = 0; i < 40 && Gc.Situation != 3; i++) {
			Do ("tilt 0.5", "wait 0.5");
			if (Gc.ContinPanel.gameObject.activeSelf)
				Do ("click GameController.EndGameMiddle", "wait 1");
		}
	}

	/// <summary>
	/// A panel counts as shown only when it is active and its alpha is above 0, so an active panel
	/// faded to alpha 0 reads as hidden.
	/// </summary>
	protected static bool Showing(CanvasGroup panel) => panel.gameObject.activeSelf && panel.alpha > 0;
}

public class MenuTests : Rounds {
	/// <summary>
	/// Every source in ALLSound must have the given mute flag; an empty list passes.
	/// </summary>
	static void Muted(bool muted) => Assert.All (Engine.FindComponent<SoundController> ().ALLSound, s => Assert.Equal (muted, s.mute));

	/// <summary>
	/// The tests expect Sound1 while sound is on and Sound0 while it is off.
	/// </summary>
	static string SoundSprite => Engine.Find ("SoundButton").GetComponent<UnityEngine.UI.Image> ().sprite.name;

	[Fact]
	public void J8_SettingsVolumeAndMute(){
		Launch ();
		Do ("click GameController.Setting", "wait 1");
		Assert.Equal (2, Gc.Situation);
		Assert.True (Showing (Gc.SettingPanel));
		// A touch at x 300 on the knob gives a volume of 0.5, saved under ALLSound, and moves the
		// knob to x 300.
		Do ("touch 300", "click SoundController.MoveBar SliderControl");
		Assert.Equal (0.5f, PlayerPrefs.GetFloat ("ALLSound"));
		Assert.Equal (300, Engine.Find ("SliderControl").transform.position.x);
		// one music track plays, and it follows the slider
		Assert.Same (Gc.BGM, Assert.Single (Engine.FindComponent<SoundController> ().ALLSound, s => s.isPlaying));
		Assert.Equal (0.5f, Gc.BGM.volume);
		// At slider 0.5, Sound[3] sits at 0.05, a tenth of it, compared to four decimals.
		Assert.Equal (0.05f, SoundManager.instance.Sound [3].volume, 4);
		// A touch at x 20 lies left of the bar, so the knob clamps at x 100, the volume becomes 0
		// and every sound is muted.
		Do ("touch 20", "click SoundController.MovebarWithClick SliderMain");
		Assert.Equal (100, Engine.Find ("SliderMain").transform.position.x);
		Assert.Equal (0f, Gc.BGM.volume);
		Muted (true);
		// From mute, SwitchSound goes back to full volume 1 and the Sound1 sprite.
		Do ("click SoundController.SwitchSound");
		Assert.Equal (1f, PlayerPrefs.GetFloat ("ALLSound"));
		Assert.Equal ("Sound1", SoundSprite);
		Muted (false);
		Do ("key Escape", "wait 1");
		Assert.Equal (1, Gc.Situation);
		Assert.True (Showing (Gc.MainPanel));
		Assert.False (Showing (Gc.SettingPanel));
	}

	[Fact]
	public void J9_BackKey(){
		Launch ();
		// Right after launch, neither key A nor Escape opens the quit panel or the no-internet
		// panel.
		Do ("key A", "key Escape");
		Assert.False (Gc.NoInternetPanel.gameObject.activeSelf);
		Assert.False (Showing (Gc.QuitPanel));
		// From settings, key Z returns to the main screen (Situation 1) without the quit panel.
		Do ("click GameController.Setting", "wait 1", "key Z", "wait 1");
		Assert.Equal (1, Gc.Situation);
		Assert.False (Showing (Gc.QuitPanel));
		Do ("click CharacterMovement.StartCoroutine Tutorial", "wait 0.2", "key Escape", "wait 1");
		Assert.Equal (1, Gc.Situation);
		Assert.False (Showing (Gc.TutorialPanel));
		// On the main screen, Escape opens the quit panel and hides the main panel by alpha 0
		// alone, not by deactivating it.
		Do ("key Escape");
		Assert.True (Showing (Gc.QuitPanel));
		Assert.Equal (0, Gc.MainPanel.alpha);
		Do ("key Z");
		Assert.False (Showing (Gc.QuitPanel));
		Assert.Equal (1, Gc.MainPanel.alpha);
		Do ("key Escape", "click ButtonAction.QuitGame false");
		Assert.False (Showing (Gc.QuitPanel));
		Assert.False (Application.quitRequested);
		Do ("key Escape", "click ButtonAction.QuitGame true");
		Assert.True (Application.quitRequested);
	}

	[Fact]
	public void J10_PauseAndResume(){
		// Taking a temp name and deleting the file lets the test prove that pausing writes the
		// prefs file. The finally block restores the default path and removes the file.
		string file = System.IO.Path.GetTempFileName ();
		System.IO.File.Delete (file);
		PlayerPrefs.path = file;
		try {
			Launch ();
			StartRound ();
			Ride (2);
			Vector3 at = CharacterMovement.instance.transform.position;
			Do ("pause", "wait 1");
			Assert.True (Showing (Gc.PausePanel));
			Assert.Equal (0, Time.timeScale);
			Assert.Equal (at, CharacterMovement.instance.transform.position);
			Assert.True (System.IO.File.Exists (file));
			// Pausing schedules four reminders.
			Assert.Equal (4, EventNativePlugin.reminders.Count);
			// Two hours away: the 1 h unlock is found on return.
			ChangeCharacter.instance.startT = DateTime.Now.AddHours (-2);
			// Resuming reads the elapsed time, so timeUnlock becomes 1 and character 1 is
			// unlocked, while the pause panel stays until PauseReturn.
			Do ("resume");
			Assert.Equal (1, ChangeCharacter.instance.timeUnlock);
			Assert.Equal (1, PlayerPrefs.GetInt ("CharacterState1"));
			Assert.True (Showing (Gc.PausePanel));
			Do ("click GameController.PauseReturn", "wait 0.2");
			Assert.False (Showing (Gc.PausePanel));
			Assert.Equal (1, Time.timeScale);
			// The time scale is back at 1, but the rider's pause flag holds for a short moment and
			// clears within 0.1 s; only then does the rider move again.
			Assert.True (CharacterMovement.instance.pause);
			Do ("wait 0.1");
			Assert.False (CharacterMovement.instance.pause);
			Do ("wait 0.5");
			Assert.NotEqual (at, CharacterMovement.instance.transform.position);
		} finally {
			PlayerPrefs.path = null;
			System.IO.File.Delete (file);
		}
	}

	[Theory]
	[InlineData (false)]
	[InlineData (true)]
	public void J13_Banner(bool adsOff){
		// The game keeps the banner wish in a static: a fresh app starts with it on.
		Engine.FindComponent<EvsarixController> ().ShowBanner (true);
		if (adsOff)
			PlayerPrefs.SetInt ("RemoveAd", 1);
		// With ads removed, every banner stays "loaded" and is never shown. Otherwise banners are
		// "shown" on menus (true) and "hidden" during a round (false).
		Func<bool, string> want = show => adsOff ? "loaded" : show ? "shown" : "hidden";
		Launch ();
		Assert.Equal (want (true), BannerAds.banners [1].state);
		StartRound ();
		Assert.Equal (want (false), BannerAds.banners [1].state);
		// A banner registered mid-round takes the current state, hidden, and follows later
		// changes: it is shown once the result screen is up.
		BannerAds.RegisterBannerAd ("late", BannerSize.Size320x50);
		Assert.Equal (want (false), BannerAds.banners [2].state);
		Finish (4);
		Assert.Equal (want (true), BannerAds.banners [2].state);
		Assert.DoesNotContain (BannerAds.banners, b => adsOff && b.state == "shown");
	}

	[Theory]
	[InlineData ("RateNow")]
	[InlineData ("NoRate")]
	[InlineData ("RemindMeLater")]
	public void J14_RatingAnswers(string answer){
		Launch ();
		StartRound ();
		Finish (10);
		Assert.True (Gc.Rate.activeSelf);
		Do ("click GameController." + answer);
		Assert.False (Gc.Rate.activeSelf);
		Assert.True (Showing (Gc.ResultPanel));
		// RateNow and NoRate both store Rating 1; RemindMeLater leaves it unset.
		Assert.Equal (answer != "RemindMeLater", PlayerPrefs.GetInt ("Rating") == 1);
		Assert.Equal (answer == "RateNow", Evsarix.AppEvent.AppEvents.placements.Contains ("Rate"));
		// After a replay, the second round end at 10 brings no rating dialog, whichever answer was
		// given.
		Do ("click GameController.Replay", "wait 1");
		Finish (10);
		Assert.True (Showing (Gc.ResultPanel));
		Assert.False (Gc.Rate.activeSelf);
	}

	[Theory]
	[InlineData (50, 8, 0, false, true)]
	[InlineData (51, 8, 0, false, false)]
	[InlineData (0, 7, 0, false, false)]
	[InlineData (0, 28, 40, false, true)]
	[InlineData (0, 27, 40, false, false)]
	[InlineData (0, 8, 0, true, false)]
	public void EndGame_ContinueConditions(int roll, int score, int best, bool continuedBefore, bool offer){
		// The rows trace the rules. With best 0, roll 50 at score 8 offers and roll 51 refuses.
		// Score 7 is refused. With best 40, score 28 offers and 27 refuses. A rider who has
		// already continued is refused. Situation is 5 with the offer and 3 without it.
		PlayerPrefs.SetInt ("Score", best);
		Launch ();
		CharacterMovement.instance.returned = continuedBefore;
		EndAt (roll, score);
		Assert.Equal (offer, Gc.ContinPanel.gameObject.activeSelf);
		Assert.Equal (offer ? 5 : 3, Gc.Situation);
		// The stored best becomes the larger of score and best, for example max(28, 40) = 40.
		Assert.Equal (Math.Max (score, best), PlayerPrefs.GetInt ("Score"));
	}

	[Fact]
	public void Dialogs_OneAtATime_RestoreOnlyTheCurrentScreen(){
		Launch ();
		// Opening a dialog from settings hides the settings panel.
		Do ("click GameController.Setting", "wait 1", "click GameController.setRestoreFail true");
		Assert.True (Gc.RestoreFail.activeSelf);
		Assert.False (Gc.SettingPanel.gameObject.activeSelf);
		// While one dialog is open, the purchase-success and rating dialogs are refused.
		Do ("click GameController.setPruchaseSuccess true", "click GameController.setRating true");
		Assert.False (Gc.PS.activeSelf || Gc.Rate.activeSelf);
		// Closing the dialog brings back only the settings panel, at full alpha, and clears
		// activeDialog, so the next dialog may open.
		Do ("click GameController.setRestoreFail false");
		Assert.False (Gc.RestoreFail.activeSelf || Gc.activeDialog);
		Assert.True (Showing (Gc.SettingPanel));
		Assert.Equal (1, Gc.SettingPanel.alpha);
		Assert.False (Gc.MainPanel.gameObject.activeSelf || Gc.ResultPanel.gameObject.activeSelf);
		Do ("click GameController.setPruchaseCancel true");
		Assert.True (Gc.PC.activeSelf);
	}

	[Theory]
	[InlineData (4)]
	[InlineData (-1)]
	public void ChangeGameMode_OutOfRange_LeavesAllFalse(int mode){
		Launch ();
		// Modes 4 and -1 set no gamePlay flag, and Escape then opens no quit panel.
		Do ("click GameController.ChangeGameMode " + mode, "key Escape");
		Assert.DoesNotContain (true, Gc.gamePlay);
		Assert.False (Showing (Gc.QuitPanel));
	}

	[Theory]
	[InlineData (20, 20, 14400, 100800, 187200)]
	[InlineData (0.5, 0.5, 1800, 84600, 171000, 257400)]
	[InlineData (0.5, 1.5, 81000, 167400, 253800)]
	[InlineData (80, 80)]
	public void Reminders_OnQuit_ForUnlocksAhead(double atLaunch, double atQuit, params int[] delays){
		// The delays fit unlocks at 1, 24, 48 and 72 h after StartTime. At 20 h, the next ones are
		// 4, 28 and 52 h away (14400, 100800, 187200 s). At 0.5 h, the 1 h unlock is 1800 s away.
		// At 80 h, none is ahead.
		SetHoursBack ("StartTime", atLaunch);
		Launch ();
		// The clock moves on with no check: timeUnlock is behind, the passed milestone still skipped.
		ChangeCharacter.instance.startT -= TimeSpan.FromHours (atQuit - atLaunch);
		Engine.Quit ();
		Assert.Equal (delays.Length, EventNativePlugin.reminders.Count);
		for (int i = 0; i < delays.Length; i++)
			Assert.InRange (EventNativePlugin.reminders [i].seconds, delays [i] - 3, delays [i]);
	}

	[Theory]
	[InlineData (0, false)]
	[InlineData (25, true)]
	public void RatingTimeReadBackAtStart(double hours, bool prompt){
		// A rating time 25 h in the past lets the prompt show at round end; one set at the current
		// time does not.
		SetHoursBack ("RatingTime", hours);
		Launch ();
		StartRound ();
		Finish (10);
		Assert.Equal (3, Gc.Situation);
		Assert.Equal (prompt, Gc.Rate.activeSelf);
	}

	[Fact]
	public void MutedAtVolumeZeroNotOne(){
		Launch ();
		Do ("wait 0.1");
		Muted (false);
		// A touch at x 600 gives full volume 1, which must leave sound unmuted; only SwitchSound
		// down to 0 mutes.
		Do ("click GameController.Setting", "wait 1", "touch 600", "click SoundController.MoveBar SliderControl", "wait 0.1");
		Assert.Equal (1f, PlayerPrefs.GetFloat ("ALLSound"));
		Muted (false);
		Do ("click SoundController.SwitchSound");
		Assert.Equal (0f, PlayerPrefs.GetFloat ("ALLSound"));
		Assert.Equal ("Sound0", SoundSprite);
		Muted (true);
	}
}
