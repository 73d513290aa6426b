/*
 * Wraps Google Play Games sign-in, achievements and leaderboards through Unity's Social API, and
 * keeps a queue of achievement codes in PlayerPrefs. The key "AcheivementProgress" holds the queue
 * length, and "AcheivementProgress" + n holds the n-th code. ReportScore appends to the queue when
 * offline or on failure, and Update drains it. Start tries one sign-in on a first launch, tracked
 * by "FirstLoginWithServices".
 */
using UnityEngine;
using U3DMarketPlay;
using GooglePlayGames;
using UnityEngine.SocialPlatforms; 

public class CPSController : MonoBehaviour {
	public static CPSController instance;
	public bool login;
	public LeaderBoardImage I1;
	public LeaderBoardImage I2;

	void Awake(){
		instance = this;


		// recommended for debugging:
			PlayGamesPlatform.DebugLogEnabled = true;
			// Activate the Google Play Games platform
						PlayGamesPlatform.Activate();
	}

	// Use this for initialization
	void Start () {
		 

		// Makes sure the queue length exists as 0 before Update reads it.
		if (!PlayerPrefs.HasKey ("AcheivementProgress")) {
			PlayerPrefs.SetInt ("AcheivementProgress", 0);
		}
		Debug.Log ("111111111111111FirstLoginWithServices: " + PlayerPrefs.GetInt ("FirstLoginWithServices"));
		// The flag is set to 1 before trying. Success in LoginWithFirstTime sets it back to 0, so
		// the next launch tries again, while a failure leaves it at 1 and stops further automatic
		// tries.
		if (PlayerPrefs.GetInt ("FirstLoginWithServices") != 1) {
			PlayerPrefs.SetInt ("FirstLoginWithServices", 1);
			Debug.Log ("2222222222222FirstLoginWithServices: " + PlayerPrefs.GetInt ("FirstLoginWithServices"));
			LoginWithFirstTime ();
		}
	}
	void Update(){
		// Sends one queued code a frame, the last queued first, while ReportScore would send it.
		if (PlayerPrefs.GetInt ("AcheivementProgress") > 0 && Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) {
			string code = PlayerPrefs.GetString ("AcheivementProgress" + PlayerPrefs.GetInt ("AcheivementProgress"));
			// The count drops before ReportScore, so a failed send re-queues the code at the new
			// top rather than keeping two copies.
			PlayerPrefs.SetInt ("AcheivementProgress", PlayerPrefs.GetInt ("AcheivementProgress") - 1);
			ReportScore (code);
		}
	}

	/// <summary>
	/// Any openType other than 1 shows the leaderboard; the UI opens only if login was set
	/// beforehand, and every path clears login. Signing in also switches I1 and I2 to their
	/// signed-in state.
	/// </summary>
	public void Login(int openType){
		if (!Social.localUser.authenticated) {
			Social.localUser.Authenticate ((bool success) => {
				if (success) {
					if (login) {
						if(openType == 1){
							Social.ShowAchievementsUI();
						}else{
							Social.ShowLeaderboardUI();
						}
					}
					I1.ChangeLeaderBoard(true);
					I2.ChangeLeaderBoard(true);
					login = false;
				} else {
					UnityEngine.Debug.Log ("Error, Not Logined in Google Play Services.(L)");
					login = false;
				}
			});
		} else {
			if (login) {
				if(openType == 1){
					Social.ShowAchievementsUI();
				}else{
					Social.ShowLeaderboardUI();
				}
			}
			login = false;
		}
	}
	public void LoginWithFirstTime(){
		if (!Social.localUser.authenticated) {
			Social.localUser.Authenticate ((bool success) => {
				if (success) {
					I1.ChangeLeaderBoard(true);
					I2.ChangeLeaderBoard(true);
					PlayerPrefs.SetInt("FirstLoginWithServices", 0);
				} else {
					PlayerPrefs.SetInt("FirstLoginWithServices", 1);
					PlayerPrefs.Save();
					UnityEngine.Debug.Log ("Error, Not Logined in Google Play Services.(LWFT)");
				}
			});
		}
	}
	/// <summary>
	/// Unlocks the achievement at 100% only on local-area reachability. Otherwise, or on a failed
	/// report, the count goes up by one and the code is stored under the new count.
	/// </summary>
	public void ReportScore(string code){
		if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) {
			Social.ReportProgress (code, 100, (bool success) => {
				if (!success) {
					PlayerPrefs.SetInt ("AcheivementProgress", PlayerPrefs.GetInt ("AcheivementProgress") + 1);
					PlayerPrefs.SetString ("AcheivementProgress" + PlayerPrefs.GetInt ("AcheivementProgress"), code);
				}
			});
		} else {
			PlayerPrefs.SetInt ("AcheivementProgress", PlayerPrefs.GetInt ("AcheivementProgress") + 1);
			PlayerPrefs.SetString ("AcheivementProgress" + PlayerPrefs.GetInt ("AcheivementProgress"), code);
		}
	}
	public void ReportLeaderBoard(string code,int score){
		
		// Scores are sent only on local-area reachability; the result is ignored and nothing is
		// queued.
		if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) {
			Social.ReportScore (score, code, (bool success) => {
			});
		}

	}

}
