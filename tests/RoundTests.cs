// Rounds: launch, start, ride, score, round end, continue, replay (J1-J7), and the round-end rules.
using System;
using System.Collections;
using System.Linq;
using Evsarix.AppEvent;
using Evsarix.BannerAd;
using GooglePlayGames;
using UnityEngine;
using Xunit;

/// <summary>
/// Round helpers on top of Play; Cm is the rider's single instance.
/// </summary>
public abstract class Rider : Play {
	protected static CharacterMovement Cm => CharacterMovement.instance;
	protected static bool Shown(Component c) => c.gameObject.activeSelf;

	/// <summary>The good player rides until done() holds.</summary>
	protected static void RideTo(Func<bool> done){
		// This makes at most 1500 rides of 0.1 s each (150 s). It stops when done() holds or the
		// rider dies, and then asserts done(), so a death before the goal fails the test.
		for (int i = 0; i < 1500 && !done () && !Cm.death; i++)
			Ride (0.1f);
		Assert.True (done ());
	}

	/// <summary>Rides level until the rider falls.</summary>
	protected static void Crash(){
		// The rider rides level one frame per command, up to 5000 frames, until it falls; if it
		// never falls, the test fails.
		for (int i = 0; i < 5000 && !Cm.death; i++)
			Do ("tilt 0");
		Assert.True (Cm.death);
	}

	/// <summary>
	/// Replaces the remote cargo entry with the table shape the odds readers parse, {a: {poss: n}}.
	/// J5 uses 0 to prevent a continue offer, and J6 uses 100 to force one.
	/// </summary>
	protected static void Odds(string key, int poss){
		Evsarix.Evsarix.GetCargo () [key] = new Hashtable { { "a", new Hashtable { { "poss", poss } } } };
	}
}

public class RoundTests : Rider {
	[Fact]
	public void J1_Launch(){
		// The launch count goes from 4 to 5, and a reminder queued before launch is cleared.
		PlayerPrefs.SetInt ("numberOfLaunching", 4);
		EventNativePlugin.AddNoticfication ("t", "m", 60, 0, false, false, false);
		Launch ();
		Assert.Equal (1, Gc.Situation);
		Assert.True (Gc.gamePlay [1]);
		Assert.Contains (Gc.BGM.clip, Gc.DBGM);
		Assert.True (Gc.BGM.isPlaying);
		// The default of -1 tells an absent key apart, so 0 proves that launch wrote Score and
		// Round.
		Assert.Equal (0, PlayerPrefs.GetInt ("Score", -1));
		Assert.Equal (0, PlayerPrefs.GetInt ("Round", -1));
		Assert.InRange (PlayerPrefs.GetInt ("DevicesType"), 1, 3);
		Assert.Equal (5, PlayerPrefs.GetInt ("numberOfLaunching"));
		Assert.Empty (EventNativePlugin.reminders);
		Assert.True (Social.localUser.authenticated);
		// Both leaderboard images must show LeaderboardSprite[2].
		foreach (LeaderBoardImage i in new[] { CPSController.instance.I1, CPSController.instance.I2 })
			Assert.Same (i.LeaderboardSprite [2], i.ownImage.sprite);
		Assert.Equal (2, BannerAds.banners.Count);
		Assert.Equal (1, PlayerPrefs.GetInt ("CharacterState0"));
	}

	[Fact]
	public void J2_StartRound(){
		Launch ();
		Do ("click CharacterMovement.StartCoroutine Tutorial", "wait 0.2");
		Assert.Equal (4, Gc.Situation);
		Assert.True (Shown (Gc.TutorialPanel));
		Do ("click CharacterMovement.CloseTutorial", "wait 1");
		Assert.False (Shown (Gc.MainPanel));
		Assert.True (Gc.gamePlay [2]);
		float x = 10; // the rider starts at x 0, the track 10 ahead of it
		// Each of the 10 segments starts where the previous one ended. The mesh holds the
		// segment's ends at vertices 1 and 31 and has 31 triangles (93 indices).
		for (int k = 0; k < 10; k++) {
			BezierCollider2D s = GenerationLine.instance.createdObjectScript [k];
			Mesh mesh = CreateMesh.instance.MeshObject [k].GetComponent<MeshFilter> ().mesh;
			Assert.Equal (x, s.firstPoint.x, 3);
			Assert.Equal (s.firstPoint, (Vector2)mesh.vertices [1]);
			Assert.Equal (s.secondPoint, (Vector2)mesh.vertices [31]);
			Assert.Equal (31 * 3, mesh.triangles.Length);
			x = s.secondPoint.x;
		}
		// The camera sits 4 units ahead of the rider's first path point.
		Assert.Equal (Cm.path [0].x + 4, Camera.main.transform.position.x, 3);
	}

	[Fact]
	public void J3_Ride(){
		Launch ();
		StartRound ();
		BezierCollider2D seg0 = GenerationLine.instance.createdObjectScript [0];
		float end = GenerationLine.instance.createdObjectScript [9].secondPoint.x, speed = 0, cloud = Cm.Cloud.transform.position.x;
		Transform bird = MovingObjectController.instance.ObjectLocation [2], cam = Camera.main.transform;
		AudioSource voice = SoundManager.instance.Boy [0];
		bool spoke = false;
		// On each check, the speed never drops and never passes 0.5. gamePlay[3] is true exactly
		// from 0.25. The camera stays 4 ahead once count is above 0. Below score 10 there is
		// neither the bird at z 12 nor the voice. The ride ends once all three have happened.
		RideTo (() => {
			Assert.InRange (Cm.speed, speed, 0.5f);
			speed = Cm.speed;
			Assert.Equal (speed >= 0.25f, Gc.gamePlay [3]);
			if (Cm.count > 0)
				Assert.Equal (Cm.transform.position.x + 4, cam.position.x, 3);
			if (Cm.Score < 10)
				Assert.False (bird.position.z == 12 || voice.isPlaying);
			spoke |= voice.isPlaying;
			return speed == 0.5f && spoke && bird.position.z == 12;
		});
		// The first segment has been moved on past where the last one used to end, and its mesh
		// follows it.
		Assert.True (seg0.firstPoint.x > end);
		Assert.Equal (seg0.firstPoint, (Vector2)CreateMesh.instance.MeshObject [0].GetComponent<MeshFilter> ().mesh.vertices [1]);
		Assert.True (Cm.Cloud.transform.position.x < cloud);
		// Background children are kept within 40 units behind the camera.
		foreach (BgMovement bg in new[] { Cm.Cloud, Cm.Front, Cm.Back })
			Assert.All (bg.ChildObject, t => Assert.True (t.position.x > cam.position.x - 40));
	}

	[Fact]
	public void J4_TiltAndScore(){
		Launch ();
		StartRound ();
		Crash ();
		// The fall comes only after count 110, since earlier mistakes are forgiven.
		Assert.True (Cm.count >= 110);
		int score = Cm.Score;
		float z = Cm.transform.eulerAngles.z;
		Do ("wait 0.1");
		// The rider still rotates after death while sound 2 plays.
		Assert.NotEqual (z, Cm.transform.eulerAngles.z);
		Assert.True (SoundManager.instance.Sound [2].isPlaying);
		Do ("wait 1.5");
		// Gc.Score takes the rider's score once the result screen is up.
		Assert.Equal (score, Gc.Score);
		Assert.Equal (3, Gc.Situation);
		Do ("click GameController.Replay", "wait 1");
		RideTo (() => {
			// Score is count / 31 in whole numbers; for example, count 217 gives 7.
			Assert.Equal (Cm.count / 31, Cm.Score);
			return Cm.count > 200;
		});
		Assert.False (Cm.death);
	}

	[Fact]
	public void J5_RoundEnd(){
		Launch ();
		Odds ("videoRandomPoss", 0); // no continue offer
		StartRound ();
		RideTo (() => Cm.Score >= 10);
		Crash ();
		int score = Cm.Score;
		Do ("wait 2");
		Assert.Equal (3, Gc.Situation);
		Assert.Equal (score, PlayerPrefs.GetInt ("Score"));
		Assert.Equal ("BEST:" + score, Gc.BestScore.text);
		// Score 10 lands in the 10-14 bucket, with the score attached.
		Assert.Contains (AppEvents.events, e => e.Key == "[Group A] Reach Score 10-14" && (int)e.Value ["score"] == score);
		Assert.Equal (new[] { "ACHIEVEMENT_SCORE_10_PLACEHOLDER" }, PlayGamesPlatform.achievements.Keys);
		Assert.Equal (score, PlayGamesPlatform.scores ["LEADERBOARD_ID_PLACEHOLDER"]);
		Assert.True (Gc.Rate.activeSelf);
		// The rating dialog comes first; answering it reveals the result panel, named EndPanel, at
		// full alpha.
		Do ("click GameController.RemindMeLater");
		Assert.True (Shown (Gc.ResultPanel) && Gc.ResultPanel.alpha == 1 && Gc.ResultPanel.name == "EndPanel");
	}

	[Fact]
	public void J6_Continue(){
		Launch ();
		Odds ("videoRandomPoss", 100);
		StartRound ();
		// In the first round, the offer's 12 s run out unused, which hides the panel and leads to
		// the result screen.
		RideTo (() => Cm.Score >= 8);
		Crash ();
		Do ("wait 1.5");
		Assert.True (Shown (Gc.ContinPanel));
		Do ("wait 12");
		Assert.False (Shown (Gc.ContinPanel));
		Assert.Equal (3, Gc.Situation);
		Do ("click GameController.Replay", "wait 1");
		RideTo (() => Cm.Score >= 8);
		Crash ();
		int score = Cm.Score;
		float speed = Cm.preSpeed;
		Do ("wait 1.5");
		// The countdown starts at 10 and shows 7 after 3 s.
		Assert.Equal ("10", Gc.RemainTime.text);
		Assert.Equal (score + "/10", Gc.RemainScore.text); // the next unlock: character 5 at 10
		Do ("wait 3");
		Assert.Equal ("7", Gc.RemainTime.text);
		// The bar's width is score / 10; for example, score 8 gives 0.8.
		Assert.Equal (score / 10f, Gc.barOnce.mySelf.localScale.x, 2);
		Do ("click GameController.PlayVideo", "wait 0.8");
		Assert.Contains ("Unlock", AppEvents.placements);
		// After the video, a 3-2-1 countdown on Pause2Panel comes before the ride resumes with the
		// same score and about the speed held before the fall.
		foreach (string n in new[] { "3", "2", "1" }) {
			Assert.True (Shown (Gc.Pause2Panel));
			Assert.Equal (n, Gc.ReplayTime.text);
			Do ("wait 1");
		}
		Assert.False (Shown (Gc.Pause2Panel) || Shown (Gc.ContinPanel) || Cm.death);
		Assert.Equal (score, Cm.Score);
		Assert.InRange (Cm.speed, speed, speed + 0.01f);
	}

	[Fact]
	public void J7_ReplayAndHome(){
		Launch ();
		StartRound ();
		Crash ();
		Do ("wait 2", "click GameController.Replay", "wait 1");
		Assert.False (Shown (Gc.ResultPanel));
		Assert.True (Gc.gamePlay [2]);
		Assert.Equal (0, Cm.Score);
		// After a replay, the first segment is placed 5 to 10 units ahead of the rider.
		Assert.InRange (GenerationLine.instance.createdObjectScript [0].firstPoint.x - Cm.transform.position.x, 5, 10);
		Crash ();
		Do ("wait 2", "click GameController.BacktoHome", "wait 2");
		Assert.Equal (1, Gc.Situation);
		Assert.True (Shown (Gc.MainPanel) && Gc.MainPanel.alpha == 1);
		RandomBackground rb = RandomBackground.instance;
		// One index, k in 0..2, picks the matching sprite for every layer: up, down, ground
		// texture, fronts and backs.
		int k = Array.IndexOf (rb.upT, rb.up.sprite);
		Assert.InRange (k, 0, 2);
		Assert.Same (rb.downT [k], rb.down.sprite);
		Assert.Same (rb.ground [k], rb.Ground.mainTexture);
		Assert.All (rb.Fronts, s => Assert.Equal (rb.front [k], s.spriteName));
		Assert.All (rb.Back, s => Assert.Equal (rb.back [k], s.spriteName));
	}

	[Theory]
	[InlineData (4, 0, "< 5")]
	[InlineData (9, 0, "5-9")]
	[InlineData (10, 1, "10-14")]
	[InlineData (24, 1, "20-24")]
	[InlineData (25, 2, ">= 25")]
	[InlineData (50, 3, ">= 25")]
	[InlineData (100, 4, ">= 25")]
	[InlineData (199, 4, ">= 25")]
	[InlineData (200, 5, ">= 25")]
	public void RoundEndReportsAchievementsAndBucket(int score, int achievements, string bucket){
		PlayerPrefs.SetInt ("Score", 1000); // an earlier best: no continue offer
		Launch ();
		StartRound ();
		Do ("click GameController.EndGame " + score, "wait 2");
		// Achievements follow the thresholds in the rows: 10 gives 1, 25 gives 2, 50 gives 3, 100
		// gives 4 and 200 gives 5. Exactly one "Reach Score" event is sent.
		Assert.Equal (achievements, PlayGamesPlatform.achievements.Count);
		Assert.Single (AppEvents.events, e => e.Key.Contains ("Reach Score"));
		Assert.Contains (AppEvents.events, e => e.Key == "[Group A] Reach Score " + bucket);
	}

	[Fact]
	public void AchievementsOffLanQueueAndGoOutOnLan(){
		Launch ();
		// On the carrier network, reports are only counted in AcheivementProgress and not sent; on
		// LAN, both go out and the count returns to 0.
		Do ("net carrier", "click CPSController.ReportScore A", "click CPSController.ReportScore B", "wait 0.2");
		Assert.Equal (2, PlayerPrefs.GetInt ("AcheivementProgress"));
		Assert.Empty (PlayGamesPlatform.achievements);
		Do ("net lan", "wait 0.2");
		Assert.Equal (0, PlayerPrefs.GetInt ("AcheivementProgress"));
		Assert.Equal (new[] { "A", "B" }, PlayGamesPlatform.achievements.Keys.OrderBy (k => k));
	}

	[Fact]
	public void PlayAndReplayPutScoreTextsBack(){
		// The score texts take the positions of the Score and ScoreBg objects as they were at
		// launch. Starting a round and replaying each put the texts back there after they are
		// moved.
		Vector3 s = new Vector3 (1, 2, 0), bg = new Vector3 (3, 4, 0);
		Engine.Find ("Score").transform.position = s;
		Engine.Find ("ScoreBg").transform.position = bg;
		Launch ();
		Action move = () => Gc.Score1T.rectTransform.position = Gc.Score2T.rectTransform.position = new Vector3 (9, 9, 0);
		move ();
		StartRound ();
		Assert.Equal (s, Gc.Score1T.rectTransform.position);
		Assert.Equal (bg, Gc.Score2T.rectTransform.position);
		Do ("click GameController.EndGame 1", "wait 2");
		move ();
		Do ("click GameController.Replay");
		Assert.Equal (s, Gc.Score1T.rectTransform.position);
		Assert.Equal (bg, Gc.Score2T.rectTransform.position);
	}
}
