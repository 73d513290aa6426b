/*
 * Tests how riders are unlocked and chosen. They cover the time milestones counted from the
 * StartTime pref, the unlock button on the tutorial panel, the continue bar after a round, what
 * unlocks at a round's end, and a paid restore that unlocks all 13. Each test seeds PlayerPrefs
 * before Launch and then reads the unlock state back from the same prefs.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CharacterTests : Rounds {
	static ChangeCharacter CC => ChangeCharacter.instance;

	/// <summary>
	/// Lists, in ascending order, the indexes 0 to 12 whose CharacterState pref is exactly 1, so
	/// the tests can compare against literal arrays.
	/// </summary>
	static int[] Unlocked() => Enumerable.Range (0, 13).Where (i => PlayerPrefs.GetInt ("CharacterState" + i) == 1).ToArray ();

	/// <summary>
	/// A chosen rider has to be both saved in the ChosenCharacter pref and handed to the sound
	/// manager; checking only one would miss a half-applied choice.
	/// </summary>
	static void Rider(int character){
		Assert.Equal (character, PlayerPrefs.GetInt ("ChosenCharacter"));
		Assert.Equal (character, SoundManager.instance.choosingNum);
	}

	[Fact]
	public void J11_Characters(){
		// Fifty hours is past the third milestone (see the 48.05 row below), so 0 to 3 start
		// unlocked.
		SetHoursBack ("StartTime", 50);
		Launch ();
		Assert.Equal (new[] { 0, 1, 2, 3 }, Unlocked ());
		Do ("click CharacterMovement.StartCoroutine Tutorial", "wait 0.2");
		Assert.Equal ("4", CC.chooseCharacter);
		Do ("click ButtonPosition.unlockChar");
		Assert.Contains (4, Unlocked ());
		Rider (4);
		Do ("click CharacterMovement.CloseTutorial", "wait 1");
		Gc.videoRandom = -1;
		// Character 4 speaks with the Woman voices only.
		SoundManager sm = SoundManager.instance;
		bool woman = false, other = false;
		// Rides in 0.1 s steps, at most 600 of them, until the score reaches 10. The flags are
		// OR-ed, so any clip heard at any step counts.
		for (int i = 0; i < 600 && CharacterMovement.instance.Score < 10; i++) {
			Ride (0.1f);
			woman |= sm.Woman.Any (v => v.isPlaying);
			other |= sm.Boy.Concat (sm.Girl).Concat (sm.Man).Any (v => v.isPlaying);
		}
		Assert.True (woman && !other);
		Finish (10);
		Assert.Equal (new[] { 0, 1, 2, 3, 4, 5 }, Unlocked ());
		Rider (5);
		// With the paid flag set, Restore must unlock all 13 characters, not just the next one.
		Evsarix.VirtualStore.VirtualStore.SetPaidForTest (true);
		Do ("click EvsarixSetup.Restore");
		Assert.Equal (13, Unlocked ().Length);
	}

	/// <summary>
	/// Each pair of rows brackets a milestone at 1, 24, 48 or 72 hours by 0.05 h. Passing n
	/// milestones unlocks characters 0 to n; for example, 23.95 h gives 1 and unlocks {0, 1}.
	/// </summary>
	[Theory]
	[InlineData (0.95, 0)]
	[InlineData (1.05, 1)]
	[InlineData (23.95, 1)]
	[InlineData (24.05, 2)]
	[InlineData (48.05, 3)]
	[InlineData (71.95, 3)]
	[InlineData (72.05, 4)]
	public void TimeMilestones_UnlockFromLaunch(double hours, int passed){
		SetHoursBack ("StartTime", hours);
		Launch ();
		Assert.Equal (passed, CC.timeUnlock);
		Assert.Equal (Enumerable.Range (0, passed + 1), Unlocked ());
	}

	[Theory]
	[InlineData ("", 0, 0, 8, "8/10", 1)]
	[InlineData ("CharacterState5", 1, 0, 8, "8/20", 2)]
	[InlineData ("Character7Unlock", 9, 0, 8, "8/9", 3)]
	[InlineData ("", 0, 200, 150, "150/200", 0)]
	public void NextCharacter_FeedsTheContinueBar(string key, int value, int best, int score, string text, int icon){
		if (key != "")
			PlayerPrefs.SetInt (key, value);
		PlayerPrefs.SetInt ("Score", best);
		Launch ();
		EndAt (0, score);
		Do ("wait 2");
		Assert.Equal (text, Gc.RemainScore.text);
		Assert.Equal (Gc.Icon [icon], Gc.CharImage.sprite);
		// The lock image is shown exactly when the bar points at a locked character, that is, when
		// the icon is not 0.
		Assert.Equal (icon != 0, Gc.LockImage.gameObject.activeSelf);
		string[] parts = text.Split ('/');
		// The bar's x scale must equal the text's ratio to two decimals; for example, "8/10" gives
		// 0.8.
		Assert.Equal (float.Parse (parts [0]) / float.Parse (parts [1]), Gc.barOnce.mySelf.localScale.x, 2);
	}

	[Fact]
	public void RoundEnd_NewestUnlockRides(){
		SetHoursBack ("StartTime", 25);
		PlayerPrefs.SetInt ("Score", 25);
		Launch ();
		EndAt (99, 0);
		Assert.Equal (new[] { 0, 1, 2, 5, 6 }, Unlocked ());
		Rider (6);
	}

	[Fact]
	public void StartPanel_OffersLowestLocked_VideoNeedsNetwork(){
		SetHoursBack ("StartTime", 50);
		PlayerPrefs.SetInt ("CharacterState4", 1);
		Launch ();
		// With 0 to 4 unlocked, the lowest locked character, 5, is offered. Offline the unlock
		// opens the no-internet panel instead, so 5 stays locked and 0 still rides.
		Do ("click CharacterMovement.StartCoroutine Tutorial", "wait 0.2", "net none", "click ButtonPosition.unlockChar");
		Assert.Equal ("5", CC.chooseCharacter);
		Assert.True (Gc.NoInternetPanel.gameObject.activeSelf);
		Assert.DoesNotContain (5, Unlocked ());
		Rider (0);
	}

	[Fact]
	public void StartPanel_NoneLeft_OffersTheRider(){
		// With nothing left to unlock, the panel offers the current rider, 9, instead.
		for (int i = 0; i < 13; i++)
			PlayerPrefs.SetInt ("CharacterState" + i, 1);
		PlayerPrefs.SetInt ("ChosenCharacter", 9);
		Launch ();
		Do ("click CharacterMovement.StartCoroutine Tutorial", "wait 0.2");
		Assert.Equal ("9", CC.chooseCharacter);
		Rider (9);
	}
}
