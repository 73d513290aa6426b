/*
 * Singleton of UI button handlers that forward to plugins and other singletons. They share the
 * score, ask for notification permission, schedule an unlock notification, open the leaderboard
 * through CPSController and quit. Other scripts can use instance only after Awake has run.
 */
using UnityEngine;
using System.Collections;

public class ButtonAction : MonoBehaviour {
	public static ButtonAction instance;
	const string mainTitle="Hover Rider";
	const string shareContent1="OMG! I Scored ";
	const string shareContent2=" points in Hover Rider! ";
	const string ItunesApkAddress="https://itunes.apple.com/app/hoverrider/id955675458";
	const string AndroidApkAddress="http://play.google.com/store/apps/details?id=com.pelmevelbrands.google.hoverrider";
	public EventNativePlugin shareScript;
	public void Awake(){
		instance = this;
	}
	public void share(){

		// Sharing needs connectivity; without it a warning popup is shown, and nothing is shared
		// or reported.
		if (Application.internetReachability != NetworkReachability.NotReachable) {
			Hashtable data = new Hashtable();
			data.Add("score", GameController.instance.Score);
			EvsarixSetup.instance.FlurryReporter("Tap Share Score",data);
			// The shared text names the Play Store link whatever the platform.
			EventNativePlugin.Share(mainTitle, shareContent1+GameController.instance.Score+shareContent2+AndroidApkAddress);
		}else{
			EvsarixSetup.instance.PopUpWarningInternet(true);
		}
	}
	public void NotificationPermission(){

		EventNativePlugin.EnableNoticfication();
	}
	public int CheckNoticficationNum(){
		return EventNativePlugin.CheckNoticficationNum();
	}
	public void AddNotification(int time){
		// Schedules one fixed unlock message; time is passed unchanged to the plugin.
		EventNativePlugin.AddNoticfication("HoverRider" ,"New character is unlocked. Come and play Hover Rider!", time,0,false,false,false);
	}

	public void LeaderBoard(){
		Hashtable data = new Hashtable();
		data.Add("gamePlayed", GameController.instance.gamePlayed.ToString());
		EvsarixSetup.instance.FlurryReporter("Tap Game Centre",data);
		// Setting login before Login(2) makes CPSController open the leaderboard UI, since any
		// openType other than 1 means leaderboard, rather than only signing in.
		CPSController.instance.login = true;

		CPSController.instance.Login (2);

	}
	public void QuitGame(bool status){
		// True quits the application; false returns control through GameController.QuitReturn.
		if (status) {
			Application.Quit();
		}else{
			GameController.instance.QuitReturn();
		}
	}

}
