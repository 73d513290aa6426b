/*
 * Runs the game's screen flow from one shared instance: it moves between the home, settings,
 * result, continue and pause panels, runs the end-of-round sequence and schedules unlock
 * notifications when the app leaves the foreground. Situation records the current screen (1 home,
 * 2 settings, 3 result, 5 while a panel is fading), and the gamePlay flags set through
 * ChangeGameMode tell whether a round is running (index 2) or a menu is up (index 1). Each screen
 * change starts a fade on a CanvasGroup, and a coroutine polls its alpha every 0.1 s before it
 * swaps panels and sets the next Situation. At the end of a round EndGame either offers a timed
 * continue screen or goes straight to EndGameByGiveUp, which logs the score band, reports
 * achievements and the leaderboard, waits for ChangeCharacter's controlTime signal and then shows
 * the result panel. Small restore, purchase and rating dialogs are shown one at a time through
 * checkActiveDialog, and RearrangePanel hides the panels behind them.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

public class GameController : MonoBehaviour {

	/// <summary>
	/// Passed to ReportLeaderBoard with the stored best score at the end of every round.
	/// </summary>
	private const string AndroidLeaderBoardCode = "LEADERBOARD_ID_PLACEHOLDER";
	/// <summary>
	/// Achievement ids; EndGameByGiveUp reports each one whose threshold the final score reaches,
	/// so a score of 60 reports the first three.
	/// </summary>
	private const string Score1 = "ACHIEVEMENT_SCORE_10_PLACEHOLDER";//10
	private const string Score2 = "ACHIEVEMENT_SCORE_25_PLACEHOLDER";//25
	private const string Score3 = "ACHIEVEMENT_SCORE_50_PLACEHOLDER";//50
	private const string Score4 = "ACHIEVEMENT_SCORE_100_PLACEHOLDER";//100
	private const string Score5 = "ACHIEVEMENT_SCORE_200_PLACEHOLDER";//200
	/// <summary>
	/// Assigned in Awake; other scripts reach the controller through it.
	/// </summary>
	public static GameController instance;
	/// <summary>
	/// ChangeGameMode leaves at most one flag true: index 1 after a round ends and after
	/// CharToHome, index 2 while a round runs. Update handles the back key only under 0 or 1, and
	/// OnApplicationPause opens the pause panel only under 2 or 3.
	/// </summary>
	public bool[] gamePlay;

	public CanvasGroup MainPanel,ResultPanel,SettingPanel,QuitPanel,TutorialPanel,PausePanel,ContinPanel,Pause2Panel,NoInternetPanel;
	/// <summary>
	/// The six small dialogs that checkActiveDialog keeps mutually exclusive.
	/// </summary>
	public GameObject ScorePanel,RestoreSuccess,RestoreFail,PS,PF,PC;
	public Text Score1T,Score2T;
	public GameObject Rate;
	
	public Text BestScore;
	
	public int Score;
	/// <summary>
	/// Screen state: 1 home, 2 settings, 3 result, 4 handled by Update through CharToHome, 5 while
	/// a transition runs. Dialog setters and RearrangePanel do nothing while it is 5.
	/// </summary>
	public int Situation;
	/// <summary>
	/// Set by OnApplicationPause and cleared by PauseReturn; copied into CharacterMovement.pause.
	/// </summary>
	public bool paused;
	public AudioSource BGM;
	public AudioClip[] DBGM;
	public GameObject MainButton;

	public GameObject ShowCharacter;
	public bool clickCenter;
	float beginPosition;
	int preClick;

	/// <summary>
	/// Percent chance of the ChartBoost call after a round: a draw of 0–99 must fall below it, so
	/// 10 fires on 10 of the 100 values. Play replaces it with the remote value unless that value
	/// is -1.
	/// </summary>
	public int poss;

	//for continue
	public Text RemainTime;
	public Text RemainScore;
	public Text RemainScoreText;
	public Image CharImage;
	public Image LockImage;
	public Sprite[] Icon;
	public Text ReplayTime;

	//for continue 2
	public ScaleTarget barOnce;
	/// <summary>
	/// Index into Icon and ChangeCharacter.CHAR_ACCORD set by EndGameProgress. 0 means progress is
	/// measured against the best score instead of an unlock target.
	/// </summary>
	public int charIndex;

	public int gamePlayed;
	/// <summary>
	/// Score at the moment a continue was offered; a later EndGame logs the points gained since
	/// then.
	/// </summary>
	int oldScore;

	/// <summary>
	/// True while a dialog covers the screen, so Update's back key closes dialogs instead of
	/// navigating.
	/// </summary>
	public bool activeDialog;

	/// <summary>
	/// Reference time for the rating prompt. Playing offers the prompt only once more than 24 hours
	/// have passed since this value.
	/// </summary>
	private DateTime startT;

    /// <summary>
    /// Percent odds that EndGame considers a continue. It is compared as videoRandom &gt;=
    /// Random.Range(0,100), so 50 passes for draws 0–50, which is 51 of 100 values.
    /// </summary>
    public int videoRandom;
    /// <summary>
    /// Percent of the previous best that a round must reach for a continue. With 70 and a best of
    /// 20 the score must be at least 14, and never below 8.
    /// </summary>
    public int highScoreRandom;

	void Awake(){
		// Awake sets instance before any Start runs, so other scripts can use
		// GameController.instance in their own Start.
		Application.targetFrameRate = 50;
		instance = this;
	}

	/// <summary>
	/// status true hides the main, settings and result panels and the score texts beneath a dialog.
	/// status false brings back only the panel that matches Situation, with alpha forced to 1.
	/// Animators are disabled so they don't overwrite alpha. Nothing happens while Situation is 5,
	/// so a running fade is left alone.
	/// </summary>
	public void RearrangePanel(bool status){
		if (Situation != 5) {
			if (status) {
				activeDialog = true;
			} else {
				activeDialog = false;
			}
			
			if (status) {
				MainPanel.GetComponent<Animator> ().enabled = false;
				MainPanel.gameObject.SetActive (!status);
				SettingPanel.GetComponent<Animator> ().enabled = false;
				SettingPanel.gameObject.SetActive (!status);
				ResultPanel.GetComponent<Animator> ().enabled = false;
				ResultPanel.gameObject.SetActive (!status);
				Score1T.enabled = !status;
				Score2T.enabled = !status;
			} else {
				// Only one panel is restored; for example Situation 3 reactivates ResultPanel and
				// both score texts, and Situation 4 restores none.
				if (Situation == 1) {
					MainPanel.GetComponent<Animator> ().enabled = false;
					MainPanel.alpha = 1f;
					MainPanel.gameObject.SetActive (!status);
				} else if (instance.Situation == 2) {
					SettingPanel.GetComponent<Animator> ().enabled = false;
					SettingPanel.alpha = 1f;
					SettingPanel.gameObject.SetActive (!status);
				} else if (instance.Situation == 3) {
					ResultPanel.GetComponent<Animator> ().enabled = false;
					ResultPanel.alpha = 1f;
					ResultPanel.gameObject.SetActive (!status);
					Score1T.enabled = !status;
					Score2T.enabled = !status;
				} 
			}
		}
	}

	/// <summary>
	/// The panels are rearranged first. The dialog is then toggled only when no other dialog is
	/// showing and no transition is running. The setters below follow the same pattern.
	/// </summary>
	public void setRestoreSuccess(bool status){
		RearrangePanel (status);

		if (checkActiveDialog (RestoreSuccess) && Situation != 5) {
			RestoreSuccess.SetActive (status);
		}
	}
	public void setRestoreFail(bool status){
		RearrangePanel (status);
		if (checkActiveDialog (RestoreFail) && Situation != 5) {
			RestoreFail.SetActive (status);
		}
	}
	public void setPruchaseSuccess(bool status){
		RearrangePanel (status);
		if (checkActiveDialog (PS) && Situation != 5) {
			PS.SetActive (status);
		}
	}
	public void setPruchaseFail(bool status){
		RearrangePanel (status);
		if (checkActiveDialog (PF) && Situation != 5) {
			PF.SetActive (status);
		}
	}
	public void setPruchaseCancel(bool status){
		RearrangePanel (status);
		if (checkActiveDialog (PC) && Situation != 5) {
			PC.SetActive (status);
		}
	}
	/// <summary>
	/// When the prompt is shown, the current time is saved under RatingTime and the prompt is gated
	/// by that record.
	/// </summary>
	public void setRating(bool status){
		RearrangePanel (status);
		if (checkActiveDialog (Rate) && Situation != 5) {
			Rate.SetActive (status);
			if (status) {
				// Saved as DateTime text; Start reads it back with DateTime.Parse, so the format
				// must stay parseable on the device.
				startT = DateTime.Now;
				startT.AddHours (24.0);
				PlayerPrefs.SetString ("RatingTime", startT.ToString ());
			}
		}
	}
	/// <summary>
	/// Rating set to 1 stops Playing from offering the prompt again.
	/// </summary>
	public void RateNow(){
		setRating (false);
		PlayerPrefs.SetInt ("Rating", 1);
		EvsarixSetup.instance.Rate();
	}
	public void NoRate(){
		setRating (false);
		PlayerPrefs.SetInt ("Rating", 1);
	}
	/// <summary>
	/// Rating stays unset, so the prompt can come back in a later round once 24 hours have passed
	/// since startT.
	/// </summary>
	public void RemindMeLater(){
		setRating (false);
	}

	/// <summary>
	/// Returns false when any of the six dialogs other than ownDialog is active. ownDialog being
	/// active still returns true, so it can be hidden again.
	/// </summary>
	public bool checkActiveDialog(GameObject ownDialog){
		if (RestoreSuccess.activeSelf && ownDialog != RestoreSuccess) {
			return false;
		}
		if (RestoreFail.activeSelf && ownDialog != RestoreFail) {
			return false;
		}
		if (PS.activeSelf && ownDialog != PS) {
			return false;
		}
		if (PF.activeSelf && ownDialog != PF) {
			return false;
		}
		if (PC.activeSelf && ownDialog != PC) {
			return false;
		}
		if (Rate.activeSelf && ownDialog != Rate) {
			return false;
		}
		return true;
	}

	// Use this for initialization
	void Start () {
		// Rounds ended in this session; incremented in EndGameByGiveUp.
		gamePlayed = 0;
        if (!PlayerPrefs.HasKey("FirstLaunch"))
        {
            TimeZone localZone = TimeZone.CurrentTimeZone;
            DateTime currentDate = DateTime.Now;
            TimeSpan currentOffset = localZone.GetUtcOffset(currentDate);
            if (currentOffset.Hours == 7)
            {
                PlayerPrefs.SetInt("FirstLaunch", 1);
            }
            else {
                PlayerPrefs.SetInt("FirstLaunch", 2);
            }
        }

        PlayerPrefs.SetInt("FirstLaunch", 1);

        // With no saved time, startT is placed 48 hours in the past, so the first qualifying round
        // can show the rating prompt.
        if (!PlayerPrefs.HasKey ("RatingTime")) {
			DateTime now = DateTime.Now;
			startT = now.Add(new TimeSpan(-48, 0, 0));
		} else {
			startT = DateTime.Parse (PlayerPrefs.GetString ("RatingTime"));
		}
		// Persistent launch counter; a missing key reads as 0, so the first launch stores 1.
		PlayerPrefs.SetInt ("numberOfLaunching", PlayerPrefs.GetInt ("numberOfLaunching") + 1);
		// Pending notifications are cleared on launch; OnApplicationPause and OnApplicationQuit
		// schedule them again.
		EventNativePlugin.CancelAllNoticefication ();
		poss = 10;
        videoRandom = 50;
        highScoreRandom = 70;

		Situation = 1; //Default Home
		//First time playing game, set initial value
		if (!PlayerPrefs.HasKey ("Score")) {
			PlayerPrefs.SetInt ("Score", 0);
			PlayerPrefs.SetInt ("Round", 0);
			int rd = UnityEngine.Random.Range(0, 100);
			if (rd < 10) {
				PlayerPrefs.SetInt ("DevicesType", 3);
			} else if (rd < 20) {
				PlayerPrefs.SetInt ("DevicesType", 2);
			} else {
				PlayerPrefs.SetInt ("DevicesType", 1);
			}
		}

		// Even odds between the first two clips, so DBGM needs at least two entries.
		int rdMusic = UnityEngine.Random.Range (0, 100);
		if (rdMusic < 50) {
			BGM.clip = DBGM [0];
		} else {
			BGM.clip = DBGM [1];
		}
		BGM.Play ();
        MainPanel.animation ["LineLooping"].speed = 0.25f;
		Situation = 1;
	}

	/// <summary>
	/// Schedules one notification for each unlock step (1, 24, 48 and 72 hours after
	/// ChangeCharacter.startT) that timeUnlock has not reached yet, delayed by the remaining
	/// seconds. Example: 30 hours elapsed with timeUnlock 1 skips the 24 h step and schedules 64800
	/// s and 151200 s.
	/// </summary>
	void OnApplicationQuit(){
		EventNativePlugin.CancelAllNoticefication ();

		DateTime nowT = DateTime.Now;
		TimeSpan differentT = nowT - ChangeCharacter.instance.startT;
		float differentTHour = (float)differentT.TotalHours;
		float hoursLeft;
		if (ChangeCharacter.instance.timeUnlock < 1) {
			hoursLeft = 1f - differentTHour;
			if (hoursLeft > 0) {
				ButtonAction.instance.AddNotification (Mathf.RoundToInt (hoursLeft * 60f * 60f));
			}
		} 
		
		
		if (ChangeCharacter.instance.timeUnlock < 2) {
			hoursLeft = 24f - differentTHour;
			if (hoursLeft > 0) {
				ButtonAction.instance.AddNotification (Mathf.RoundToInt (hoursLeft * 60f * 60f));
			}
		} 

		
		if (ChangeCharacter.instance.timeUnlock < 3) {
			hoursLeft = 48f - differentTHour;
			if (hoursLeft > 0) {
				ButtonAction.instance.AddNotification (Mathf.RoundToInt (hoursLeft * 60f * 60f));
			}
		} 

		
		if (ChangeCharacter.instance.timeUnlock < 4) {
			hoursLeft = 72f - differentTHour;
			if (hoursLeft > 0) {
				ButtonAction.instance.AddNotification (Mathf.RoundToInt (hoursLeft * 60f * 60f));
			}
		}
	}

	/// <summary>
	/// Runs both when the app goes to the background and when it returns. During a round the pause
	/// panel opens unless the continue or replay countdown panel is up. Notifications are cleared
	/// each time and rescheduled only on the way out, using the same thresholds as
	/// OnApplicationQuit.
	/// </summary>
	void OnApplicationPause(bool pauseStatus) {
		if (gamePlay [2] || gamePlay[3]) {
			if(!ContinPanel.gameObject.activeSelf &&  !Pause2Panel.gameObject.activeSelf ){
				paused = true;
				CharacterMovement.instance.pause = paused;
				PausePanel.gameObject.SetActive (true);
				// timeScale 0 also stalls coroutines that wait on WaitForSeconds, until
				// PauseReturn sets it back to 1.
				Time.timeScale = 0;
			}
		}
		// Flushes PlayerPrefs to disk in case the app is closed while in the background.
		PlayerPrefs.Save ();

		
		EventNativePlugin.CancelAllNoticefication ();
		if (pauseStatus) {
			EventNativePlugin.CancelAllNoticefication();
			
			DateTime nowT = DateTime.Now;
			TimeSpan differentT = nowT - ChangeCharacter.instance.startT;
			float differentTHour = (float)differentT.TotalHours;
			float hoursLeft;
			if (ChangeCharacter.instance.timeUnlock < 1) {
				hoursLeft = 1f - differentTHour;
				if (hoursLeft > 0) {
					ButtonAction.instance.AddNotification (Mathf.RoundToInt (hoursLeft * 60f * 60f));
				}
			} 
			
			
			if (ChangeCharacter.instance.timeUnlock < 2) {
				hoursLeft = 24f - differentTHour;
				if (hoursLeft > 0) {
					ButtonAction.instance.AddNotification (Mathf.RoundToInt (hoursLeft * 60f * 60f));
				}
			} 

			
			if (ChangeCharacter.instance.timeUnlock < 3) {
				hoursLeft = 48f - differentTHour;
				if (hoursLeft > 0) {
					ButtonAction.instance.AddNotification (Mathf.RoundToInt (hoursLeft * 60f * 60f));
				}
			} 

			
			if (ChangeCharacter.instance.timeUnlock < 4) {
				hoursLeft = 72f - differentTHour;
				if (hoursLeft > 0) {
					ButtonAction.instance.AddNotification (Mathf.RoundToInt (hoursLeft * 60f * 60f));
				}
			}
		} else {
			// On return, unlock timers are checked again against the current time.
			ChangeCharacter.instance.CheckByTime();
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Escape is the Android back button. A press either navigates back one screen, toggles the
		// quit prompt, or closes every open dialog.
		if (Input.GetKeyDown (KeyCode.Escape) || Input.GetKeyDown (KeyCode.Z)) {
			if (!activeDialog) {
				if (gamePlay [0] || gamePlay [1]) {
					// Alpha 0 means the quit prompt is closed. A press while it is open closes it
					// through QuitReturn.
					if (QuitPanel.alpha == 0) {
						if (Situation == 1) {
							MainPanel.GetComponent<Animator>().enabled = false;
							MainPanel.interactable = false;
							MainPanel.blocksRaycasts = false;
							MainPanel.alpha = 0;
							ShowCharacter.SetActive (false);
						} else if (Situation == 2) {
							Home ();
						} else if (Situation == 3) {
							BacktoHome ();
						} else if (Situation == 4) {
							CharToHome ();
						}
						// Home, BacktoHome and CharToHome set Situation to 5 at once, so the quit
						// prompt opens only from the home screen itself.
						if (Situation <= 1) {
							QuitPanel.interactable = true;
							QuitPanel.blocksRaycasts = true;
							QuitPanel.alpha = 1;
							QuitPanel.gameObject.SetActive(true);
						}
					} else {
						QuitReturn ();
					}
				}
			} else {
				// Each call restores the panels that match Situation and hides its own dialog if
				// it is showing.
				setRestoreFail(false);
				setRestoreSuccess(false);
				setPruchaseFail(false);
				setPruchaseSuccess(false);
				setPruchaseCancel(false);
				setRating(false);
				EvsarixSetup.instance.PopUpWarningInternet(false);
			}
		}
	}

	public void changeBoolClickCenter(bool status){
		clickCenter = status;
	}

	/// <summary>
	/// timeScale is restored before ReActionTime starts, so its wait can elapse. The character
	/// stays paused for another 0.25 s after the panel closes.
	/// </summary>
	public void PauseReturn(){
		if(paused){
			PausePanel.gameObject.SetActive(false);
			Time.timeScale = 1f;
			StartCoroutine(ReActionTime());
			paused = false;
		}
	}

	IEnumerator ReActionTime(){
		yield return new WaitForSeconds (0.25f);
		CharacterMovement.instance.pause = false;
	}

	/// <summary>
	/// A gameType outside the array leaves every flag false.
	/// </summary>
	public void ChangeGameMode(int gameType){
		for(int i=0;i<gamePlay.Length;i++){
			gamePlay[i] = false;
			if(i == gameType){
				gamePlay[i] = true;
			}
		}
	}

	public void QuitReturn(){
		if (Situation == 1) {
			MainPanel.interactable = true;
			MainPanel.blocksRaycasts = true;
			MainPanel.alpha = 1;
			ShowCharacter.SetActive(true);
		}
		QuitPanel.interactable = false;
		QuitPanel.blocksRaycasts = false;
		QuitPanel.alpha = 0f;
		QuitPanel.gameObject.SetActive(false);
	}

	/// <summary>
	/// Situation 5 blocks dialogs and back-key navigation until Waiting has faded ResultPanel out
	/// and started the new round.
	/// </summary>
	public void Replay(){
		Situation = 5;
		
		ResultPanel.interactable = false;
		ResultPanel.blocksRaycasts = false;
		ResultPanel.GetComponent<Animator>().enabled = true;
		ResultPanel.GetComponent<Animator>().Play("PanelAlpha");
		// The legacy result animation is stopped and rewound so it plays from the start the next
		// time the panel is shown.
		ResultPanel.animation.enabled = false;
		ResultPanel.animation.Rewind();
		ScoreManager.instance.ActiveScore (false);
		StartCoroutine(Waiting(ResultPanel));
		CharacterMovement.instance.death = false;
		ScoreManager.instance.resetPosition();
	}

	/// <summary>
	/// Shows 10 down to 0, one number per second, then gives up through EndGameMiddle. It is
	/// started and stopped by name, so StopCoroutine("CounterDown") elsewhere can cancel it.
	/// </summary>
	IEnumerator CounterDown(){
		int count = 11;
		do {
			count--;
			RemainTime.text = count.ToString ();
			yield return new WaitForSeconds(1f);
		} while(count > 0);
		EndGameMiddle ();
	}

	/// <summary>
	/// Shows 3, 2 and 1 for a second each, then resumes the round with ContinReplay.
	/// </summary>
	IEnumerator CountDown2(){
		Pause2Panel.gameObject.SetActive (true);
		int count = 4;
		do {
			count--;
			ReplayTime.text = count.ToString ();
			yield return new WaitForSeconds(1f);
		} while(count > 1);
		Pause2Panel.gameObject.SetActive (false);
		ContinReplay ();
	}

	/// <summary>
	/// Without network the tap is ignored and the countdown keeps running.
	/// </summary>
	public void PlayVideo(){
		if (Application.internetReachability != NetworkReachability.NotReachable) {
			StopCoroutine ("CounterDown");
			EvsarixSetup.instance.Continue ();
		}
	}

	/// <summary>
	/// Ends a round for good: logs the score band, reports achievements, may call ChartBoost, saves
	/// the best score, waits for ChangeCharacter, then resets the scene behind the result panel and
	/// fades it in.
	/// </summary>
	IEnumerator EndGameByGiveUp(){
		Situation = 5;
		gamePlayed ++;
		Hashtable logParams = new Hashtable(); 
		logParams.Add("score", Score);
		// Two sets of report names, chosen by the FirstLaunch value. Bands are five wide, so a
		// score of 12 logs the 10-14 event.
		if (PlayerPrefs.GetInt ("FirstLaunch") != 1) {
			if (Score < 5) {
				
				EvsarixSetup.instance.FlurryReporter ("Reach Score < 5", logParams);
			} else if (Score >= 5 && Score <= 9) {
				EvsarixSetup.instance.FlurryReporter ("Reach Score 5-9", logParams);
			} else if (Score >= 10 && Score <= 14) {
				EvsarixSetup.instance.FlurryReporter ("Reach Score 10-14", logParams);
			} else if (Score >= 15 && Score <= 19) {
				EvsarixSetup.instance.FlurryReporter ("Reach Score 15-19", logParams);
			} else if (Score >= 20 && Score <= 24) {
				EvsarixSetup.instance.FlurryReporter ("Reach Score 20-24", logParams);
			} else if (Score >= 25) {
				EvsarixSetup.instance.FlurryReporter ("Reach Score >= 25", logParams);
			}
		} else {
			if (Score < 5) {
				EvsarixSetup.instance.FlurryReporter ("[Group A] Reach Score < 5", logParams);
			} else if (Score >= 5 && Score <= 9) {
				EvsarixSetup.instance.FlurryReporter ("[Group A] Reach Score 5-9", logParams);
			} else if (Score >= 10 && Score <= 14) {
				EvsarixSetup.instance.FlurryReporter ("[Group A] Reach Score 10-14", logParams);
			} else if (Score >= 15 && Score <= 19) {
				EvsarixSetup.instance.FlurryReporter ("[Group A] Reach Score 15-19", logParams);
			} else if (Score >= 20 && Score <= 24) {
				EvsarixSetup.instance.FlurryReporter ("[Group A] Reach Score 20-24", logParams);
			} else if (Score >= 25) {
				EvsarixSetup.instance.FlurryReporter ("[Group A] Reach Score >= 25", logParams);
			}
		}
		// The checks are independent, so every threshold at or below the score is reported.
		if (Score >= 10) {
			CPSController.instance.ReportScore (Score1);
		}
		if (Score >= 25) {
			CPSController.instance.ReportScore (Score2);
		}
		if (Score >= 50) {
			CPSController.instance.ReportScore (Score3);
		}
		if (Score >= 100) {
			CPSController.instance.ReportScore (Score4);
		}
		if (Score >= 200) {
			CPSController.instance.ReportScore (Score5);
		}

		Resources.UnloadUnusedAssets ();

		int randomNum = UnityEngine.Random.Range(0, 100);

		if (randomNum < poss) {
			EvsarixSetup.instance.ChartBoost ();
		}
		EvsarixSetup.instance.ShowBanner (true);
		if (Score > PlayerPrefs.GetInt ("Score")) {
			PlayerPrefs.SetInt ("Score", Score);
		}
		BestScore.text = "BEST:"+PlayerPrefs.GetInt ("Score");
		ChangeCharacter.instance.checkNewCharacter ();
		ChangeCharacter.instance.CheckByTime ();
		// Handshake: controlTime is cleared and CheckScoreChar is expected to set it. The loop
		// polls every 0.1 s and waits as long as it stays false.
		ChangeCharacter.instance.controlTime = false;
		ChangeCharacter.instance.CheckScoreChar ();
		do {
			yield return new WaitForSeconds(0.1f);
		} while (!ChangeCharacter.instance.controlTime);
		ChangeCharacter.instance.CheckCharacters ();
		CPSController.instance.ReportLeaderBoard (AndroidLeaderBoardCode, PlayerPrefs.GetInt ("Score"));

		// Mode 1 re-enables back-key handling in Update and lets CountDownSleep restore sleep.
		ChangeGameMode(1);

		ResultPanel.gameObject.SetActive (true);
		ResultPanel.interactable = true;
		ResultPanel.blocksRaycasts = true;
		ResultPanel.GetComponent<Animator>().enabled = true;
		CharacterMovement.instance.ResetCharacter();
		CharacterMovement.instance.ActiveCharMesh(false);
		GenerationLine.instance.ActiveLine (false);
		TrapController.instance.ClearObs();
		ResultPanel.GetComponent<Animator>().Play("PanelAlpha2");
		ResultPanel.animation.enabled = true;
		ResultPanel.animation.Play ();
		ScoreManager.instance.ActiveScore (true);
		ScorePanel.animation.enabled = true;
		ScorePanel.animation.Play ("Score");
		StartCoroutine(Playing(ResultPanel));
		// Started by name so that it can be stopped by name.
		StartCoroutine ("CountDownSleep");
	}

	/// <summary>
	/// After 15 s, if a menu mode is still active, the screen may sleep again under the system
	/// setting.
	/// </summary>
	IEnumerator CountDownSleep(){
		yield return new WaitForSeconds(15f);
		if (gamePlay [0] || gamePlay [1]) {
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
		}
	}

	/// <summary>
	/// Logs the score as a percentage of the best, for example 15 of 20 gives 75. The division is
	/// in float, so a best of 0 gives Infinity or NaN instead of throwing.
	/// </summary>
	public void EndGameMiddle(){
		Hashtable logParams = new Hashtable(); 
		logParams.Add("score", (Score*1.0f/(PlayerPrefs.GetInt ("Score")*1.0f)*100.0f));
		EvsarixSetup.instance.FlurryReporter ("Tap Give Up", logParams);
		// When the continue panel is up, it is faded out first and EndGameCort then ends the
		// round; otherwise the round ends at once.
		if (ContinPanel.gameObject.activeSelf) {
			StopCoroutine("CounterDown");
			ContinPanel.GetComponent<Animator>().enabled = true;
			ContinPanel.GetComponent<Animator>().Play("PanelAlpha");
			StartCoroutine(EndGameCort(ContinPanel,true));
		} else {
			StartCoroutine(EndGameByGiveUp());
		}
	}

	/// <summary>
	/// Once the panel's alpha reaches 0: status true ends the round, status false starts the replay
	/// countdown.
	/// </summary>
	IEnumerator EndGameCort(CanvasGroup panel, bool status){
		do {
			yield return new WaitForSeconds(0.1f);
		} while (panel.alpha > 0f);
		panel.gameObject.SetActive (false);
		if (status) {
			StartCoroutine(EndGameByGiveUp());
		} else {
			StartCoroutine ("CountDown2");
		}
	}

	/// <summary>
	/// Decides between a continue and a final end. The best score is saved first, but pscore keeps
	/// the previous best for the threshold.
	/// </summary>
	public void EndGame(int score){
		Situation = 5;
		Score = score;
		int pscore = PlayerPrefs.GetInt ("Score");
		if (Score > pscore) {
			PlayerPrefs.SetInt ("Score", Score);
		}
        if (videoRandom >= UnityEngine.Random.Range(0, 100))
        {
            // Example: a previous best of 20 and highScoreRandom 70 need a score of at least 14; a
            // previous best of 5 still needs 8.
            if (score >= 8 && score >= pscore * (highScoreRandom / 100.0f))
            {
                if (PlayerPrefs.GetInt("FirstLaunch") == 1)
                {
                    // Play clears returned. While it is false a continue is offered; once it is
                    // set, the round ends and the extra points are logged.
                    if (!CharacterMovement.instance.returned)
                    {
                        oldScore = score;
                        StartCoroutine(EndGameProgress());
                    }
                    else
                    {
                        Hashtable logParams = new Hashtable();
                        logParams.Add("score", (score - oldScore));
                        EvsarixSetup.instance.FlurryReporter("Gain Extra Score In Continuing Game", logParams);
                        StartCoroutine(EndGameByGiveUp());
                    }
                }
                else
                {
                    StartCoroutine(EndGameByGiveUp());
                }
            }
            else
            {
                StartCoroutine(EndGameByGiveUp());
            }
        }
        else {
            StartCoroutine(EndGameByGiveUp());
        }

	}

	/// <summary>
	/// Resumes the round with ResetByReturn instead of a full character reset, and switches back to
	/// mode 2.
	/// </summary>
	public void ContinReplay(){
		ScoreManager.instance.ActiveScore (true);
		CharacterMovement.instance.ActiveCharMesh(true);
		CharacterMovement.instance.ResetByReturn();
		GenerationLine.instance.ResetPosition();
		GenerationLine.instance.ActiveLine (true);
		CreateMesh.instance.UpdateMeshOnce();
		CharacterMovement.instance.StartCoroutine("Tutorial");
		CameraFollow.instance.SetCameraPosition();
		CameraFollow.instance.control = false;
		CharacterMovement.instance.death = false;
		ChangeGameMode(2);
	}

	/// <summary>
	/// Does anything only while the continue panel is showing.
	/// </summary>
	public void ReplayTheRound(){
		if (ContinPanel.gameObject.activeSelf) {
			ContinPanel.GetComponent<Animator>().enabled = true;
			ContinPanel.GetComponent<Animator>().Play("PanelAlpha");
			StartCoroutine(EndGameCort(ContinPanel,false));
		}
	}

	/// <summary>
	/// Waits for the same controlTime handshake, then fills the continue panel with the next
	/// character's icon and progress, and starts the 10-second countdown.
	/// </summary>
	IEnumerator EndGameProgress(){
		ChangeCharacter.instance.controlTime = false;
		ChangeCharacter.instance.CheckScoreChar ();
		
		do {
			yield return new WaitForSeconds(0.1f);
		} while (!ChangeCharacter.instance.controlTime);
		
		charIndex = ChangeCharacter.instance.CheckNextCharacter ();
		CharImage.sprite = Icon [charIndex];
		CharImage.SetNativeSize ();
		
		float preScale;
		
		// Progress toward the next unlock target. Example: score 30 against a target of 40 gives
		// 0.75; barOnce is clamped at 1.
		if (charIndex != 0) {
			RemainScore.text = Score + "/" + PlayerPrefs.GetInt("Character"+ChangeCharacter.CHAR_ACCORD[charIndex]+"Unlock");
			RemainScoreText.text = "To Unlock";
			LockImage.gameObject.SetActive(true);
			preScale = Score*1.0f/((PlayerPrefs.GetInt("Character"+ChangeCharacter.CHAR_ACCORD[charIndex]+"Unlock"))*1.0f);
		} else {
			RemainScore.text = Score + "/" + PlayerPrefs.GetInt ("Score");
			RemainScoreText.text = "To Hightest";
			LockImage.gameObject.SetActive(false);
			preScale = Score*1.0f/(PlayerPrefs.GetInt ("Score")*1.0f);
		}
		
		ContinPanel.gameObject.SetActive (true);
		ContinPanel.GetComponent<Animator>().enabled = true;
		ContinPanel.GetComponent<Animator>().Play("PanelAlpha2");
		barOnce.TargetScale (preScale>1?1:preScale);
		ScoreManager.instance.ActiveScore (false);
		// Stopped before restarting so only one countdown runs at a time.
		StopCoroutine ("CounterDown");
		StartCoroutine ("CounterDown");
	}

	public void ResetAll(){
		MainPanel.GetComponent<Animator>().enabled = true;
		MainPanel.GetComponent<Animator>().Play("PanelAlpha2");
	}
	
	/// <summary>
	/// Situation 5 holds until Waiting has faded MainPanel out and started the round. The remote
	/// odds are fetched again on every round.
	/// </summary>
	public void Play(){
		Situation = 5;
		
		CharacterMovement.instance.returned = false;
        // A value of -1 from EvsarixSetup means no remote value. In that case the current odds are
        // kept.
        if(EvsarixSetup.instance.returnNewPoss() != -1)
		    poss = EvsarixSetup.instance.returnNewPoss ();
        
        if(EvsarixSetup.instance.returnVideoPoss() != -1)
            videoRandom = EvsarixSetup.instance.returnVideoPoss();

        if (EvsarixSetup.instance.returnHighScorePoss() != -1)
            highScoreRandom = EvsarixSetup.instance.returnHighScorePoss();
        
        // Plays the button animation forward from the start; Home and BacktoHome play it backward
        // from its end.
        MainButton.animation["SelfScale2"].speed = 1f;
		MainButton.animation ["SelfScale2"].normalizedTime = 0f;
		MainButton.animation.Play ();

		ResultPanel.GetComponent<Animator> ().enabled = false;
		MainPanel.interactable = false;
		MainPanel.blocksRaycasts = false;
		MainPanel.GetComponent<Animator>().enabled = true;
		MainPanel.GetComponent<Animator>().speed = 1;
		MainPanel.GetComponent<Animator>().Play("PanelAlpha");
		StartCoroutine(Waiting(MainPanel));
		CharacterMovement.instance.death = false;
		ScoreManager.instance.resetPosition();
	}

	/// <summary>
	/// Situation becomes 2 only in SettingAni, after the fade finishes.
	/// </summary>
	public void Setting(){
		Situation = 5;
		MainButton.animation["SelfScale2"].speed = 1f;
		MainButton.animation ["SelfScale2"].normalizedTime = 0f;
		MainButton.animation.Play ();

		ResultPanel.GetComponent<Animator> ().enabled = false;
		MainPanel.interactable = false;
		MainPanel.blocksRaycasts = false;
		MainPanel.GetComponent<Animator>().enabled = true;
		MainPanel.GetComponent<Animator>().speed = 1;
		MainPanel.GetComponent<Animator>().Play("PanelAlpha");
		StartCoroutine(SettingAni(MainPanel));
	}
	
	public void BacktoHome(){
		Situation = 5;

		Hashtable logParams = new Hashtable(); 
		logParams.Add("score", Score);
		EvsarixSetup.instance.FlurryReporter ("Tap Restart Game", logParams);

		// A new background is picked each time the player leaves the result screen.
		RandomBackground.instance.RandomBg();
		MainButton.animation["SelfScale2"].speed = -1f;
		MainButton.animation ["SelfScale2"].normalizedTime = 1f;
		MainButton.animation.Play ();
		ScoreManager.instance.ActiveScore (false);
		ResultPanel.interactable = false;
		ResultPanel.blocksRaycasts = false;
		ResultPanel.GetComponent<Animator>().enabled = true;
		ResultPanel.GetComponent<Animator>().Play("PanelAlpha");
		StartCoroutine(Homeing(ResultPanel));
	}
	
	public void Home(){
		Situation = 5;

		MainButton.animation["SelfScale2"].speed = -1f;
		MainButton.animation ["SelfScale2"].normalizedTime = 1f;
		MainButton.animation.Play ();
		SettingPanel.interactable = false;
		SettingPanel.blocksRaycasts = false;
		SettingPanel.GetComponent<Animator>().enabled = true;
		SettingPanel.GetComponent<Animator>().Play("PanelAlpha");
		StartCoroutine(Homeing(SettingPanel));
	}
	
	/// <summary>
	/// Swaps the faded main panel for the settings panel and fades that in.
	/// </summary>
	IEnumerator SettingAni(CanvasGroup panel){
		do {
			yield return new WaitForSeconds(0.1f);
		} while (panel.alpha > 0f);
		panel.gameObject.SetActive (false);
		SettingPanel.gameObject.SetActive (true);
		SettingPanel.interactable = true;
		SettingPanel.blocksRaycasts = true;
		SettingPanel.GetComponent<Animator>().enabled = true;
		SettingPanel.GetComponent<Animator>().Play("PanelAlpha2");
		Situation = 2;
	}
	
	/// <summary>
	/// After the fade out: hides the banner, resets the character, obstacles, line, mesh and
	/// camera, replays the idle score animation, starts the tutorial and enters mode 2.
	/// </summary>
	IEnumerator Waiting(CanvasGroup panel){
		do {
			yield return new WaitForSeconds(0.1f);
		} while (panel.alpha > 0f);
		panel.gameObject.SetActive (false);
		EvsarixSetup.instance.ShowBanner (false);
		CharacterMovement.instance.ActiveCharMesh(true);
		CharacterMovement.instance.ResetCharacter();
		TrapController.instance.ClearObs();
		GenerationLine.instance.ResetPosition();
		GenerationLine.instance.ActiveLine (true);
		CreateMesh.instance.UpdateMeshOnce();
		CameraFollow.instance.SetCameraPosition();
		CameraFollow.instance.control = false;
		ScorePanel.animation.Rewind ();
		ScorePanel.animation.Play ("ScoreIdle");
		CharacterMovement.instance.StartCoroutine ("Tutorial");
		ChangeGameMode(2);
	}

	/// <summary>
	/// TutorialPanel is hidden with alpha 0 right away, so Homeing's loop ends at its first check,
	/// 0.1 s later.
	/// </summary>
	public void CharToHome(){
		ChangeGameMode(1);
		TutorialPanel.interactable = false;
		TutorialPanel.blocksRaycasts = false;
		TutorialPanel.alpha = 0;
		TutorialPanel.gameObject.SetActive(false);
		StartCoroutine(Homeing(TutorialPanel));
	}
	
	/// <summary>
	/// Situation is 5 for the whole wait and becomes 1 only after MainPanel starts fading back in.
	/// </summary>
	IEnumerator Homeing(CanvasGroup panel){
		Situation = 5;
		do {
			yield return new WaitForSeconds(0.1f);
		} while (panel.alpha > 0f);
		panel.gameObject.SetActive (false);
		MainPanel.gameObject.SetActive (true);
		MainPanel.interactable = true;
		MainPanel.blocksRaycasts = true;
		MainPanel.GetComponent<Animator>().enabled = true;
		MainPanel.GetComponent<Animator>().speed = 1;
		MainPanel.GetComponent<Animator>().Play("PanelAlpha2");
		Situation = 1;
	}
	
	/// <summary>
	/// Waits until the panel is fully visible. Only a panel named EndPanel sets Situation 3, and
	/// the rating prompt appears only for a score of 10 or more, once 24 hours have passed since
	/// startT and Rating is not 1.
	/// </summary>
	IEnumerator Playing(CanvasGroup panel){
		GenerationLine.instance.ActiveLine (false);
		do {
			yield return new WaitForSeconds(0.1f);
		} while (panel.alpha < 1f);
		if(panel.gameObject.name == "EndPanel") {
			Situation = 3;
		}
		
		if (Score >= 10 && PlayerPrefs.GetInt ("Rating") != 1) {
			DateTime nowT = DateTime.Now;
			TimeSpan differentT = nowT - startT;
			if (differentT.TotalHours > 24) {
				setRating(true);
			}
		}
		
		TrapController.instance.ClearObs();
		// Camera control is handed back only after the result panel has finished appearing.
		CameraFollow.instance.control = true;

	}
}
