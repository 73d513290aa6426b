using UnityEngine;
using System;

/// <summary>
/// Keeps the thirteen riders: which are unlocked (PlayerPrefs "CharacterState{N}"), which one rides
/// ("ChosenCharacter") and the unlock rules. Character 0 is open from the start; TIME_CHAR open 1, 24,
/// 48 and 72 hours after the first launch; the CHAR_ACCORD characters open when the best score reaches
/// their threshold, kept under "Character{N}Unlock"; any one opens by video, and all by removing ads.
/// </summary>
public class ChangeCharacter : MonoBehaviour {

	public static ChangeCharacter instance;
	const int CharacterCount = 13;
	static readonly int[] TIME_CHAR = {1, 2, 3, 4};
	static readonly float[] TIME_HOUR = {1f, 24f, 48f, 72f};
	/// <summary>
	/// Character number at each position of GameController.Icon; position 0 means none left.
	/// </summary>
	public static readonly int[] CHAR_ACCORD = {0, 5, 6, 7, 8, 9, 10, 11, 12};
	static readonly int[] SCORE_UNLOCK = {0, 10, 20, 30, 50, 75, 100, 150, 200};

	public DateTime startT;
	public int timeUnlock;
	public bool controlTime;
	public string chooseCharacter;
	bool[] unlockedBefore = new bool[CharacterCount];

	void Awake(){
		instance = this;
		for (int i = 1; i < CHAR_ACCORD.Length; i++) {
			if (!PlayerPrefs.HasKey ("Character" + CHAR_ACCORD [i] + "Unlock")) {
				PlayerPrefs.SetInt ("Character" + CHAR_ACCORD [i] + "Unlock", SCORE_UNLOCK [i]);
			}
		}
		Unlock (0);
		if (!PlayerPrefs.HasKey ("StartTime")) {
			PlayerPrefs.SetString ("StartTime", DateTime.Now.ToString ());
		}
		startT = DateTime.Parse (PlayerPrefs.GetString ("StartTime"));
		CheckByTime ();
	}

	bool IsUnlocked(int character){
		return PlayerPrefs.GetInt ("CharacterState" + character) == 1;
	}

	void Unlock(int character){
		PlayerPrefs.SetInt ("CharacterState" + character, 1);
	}

	/// <summary>
	/// Makes the character the one that rides; its number picks SoundManager's voice set.
	/// </summary>
	void Ride(int character){
		PlayerPrefs.SetInt ("ChosenCharacter", character);
		SoundManager.instance.choosingNum = character;
	}

	/// <summary>
	/// timeUnlock becomes the number of milestones passed since startT; each one unlocks its character.
	/// </summary>
	public void CheckByTime(){
		double hours = (DateTime.Now - startT).TotalHours;
		timeUnlock = 0;
		while (timeUnlock < TIME_HOUR.Length && hours >= TIME_HOUR [timeUnlock]) {
			Unlock (TIME_CHAR [timeUnlock]);
			timeUnlock++;
		}
	}

	public void CheckScoreChar(){
		for (int i = 1; i < CHAR_ACCORD.Length; i++) {
			if (PlayerPrefs.GetInt ("Score") >= PlayerPrefs.GetInt ("Character" + CHAR_ACCORD [i] + "Unlock")) {
				Unlock (CHAR_ACCORD [i]);
			}
		}
		controlTime = true;
	}

	/// <summary>
	/// Position in CHAR_ACCORD of the locked score character with the lowest threshold, or 0.
	/// </summary>
	public int CheckNextCharacter(){
		int next = 0;
		for (int i = 1; i < CHAR_ACCORD.Length; i++) {
			if (!IsUnlocked (CHAR_ACCORD [i]) && (next == 0 || PlayerPrefs.GetInt ("Character" + CHAR_ACCORD [i] + "Unlock") < PlayerPrefs.GetInt ("Character" + CHAR_ACCORD [next] + "Unlock"))) {
				next = i;
			}
		}
		return next;
	}

	public void checkNewCharacter(){
		for (int i = 0; i < CharacterCount; i++) {
			unlockedBefore [i] = IsUnlocked (i);
		}
	}

	/// <summary>
	/// The newest of the characters unlocked since checkNewCharacter becomes the one that rides.
	/// </summary>
	public void CheckCharacters(){
		for (int i = CharacterCount - 1; i >= 0; i--) {
			if (IsUnlocked (i) && !unlockedBefore [i]) {
				Ride (i);
				return;
			}
		}
	}

	public void RefreshCharacter(string character){
		Unlock (int.Parse (character));
		Ride (int.Parse (character));
	}

	/// <summary>
	/// Offers the lowest locked character on the start panel (the riding one when all are open) and
	/// applies the riding character.
	/// </summary>
	public void ResetCharacter(){
		int riding = PlayerPrefs.GetInt ("ChosenCharacter");
		chooseCharacter = riding.ToString ();
		for (int i = CharacterCount - 1; i >= 0; i--) {
			if (!IsUnlocked (i)) {
				chooseCharacter = i.ToString ();
			}
		}
		Ride (riding);
	}

	public void UnlockAllCharacter(){
		for (int i = 0; i < CharacterCount; i++) {
			Unlock (i);
		}
	}
}
