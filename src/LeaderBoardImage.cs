/*
 * Sets the attached Image's sprite from the status flag and the local Social sign-in state:
 * signed-out users get index 0 or 1 and signed-in users get 2 or 3, with the lower one used when
 * status is true.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderBoardImage : MonoBehaviour {
	public Sprite[] LeaderboardSprite;
	public Image ownImage;

	// Use this for initialization
	void Start () {
		ownImage = GetComponent<Image> ();
		ChangeLeaderBoard (true);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void ChangeLeaderBoard(bool status){
		if (status == true) {
			if (UnityEngine.Social.localUser.authenticated == true) {
				ownImage.sprite = LeaderboardSprite [2];
			} else {
				ownImage.sprite = LeaderboardSprite [0];
			}
		} else {
			if (UnityEngine.Social.localUser.authenticated == true) {
				ownImage.sprite = LeaderboardSprite [3];
			} else {
				ownImage.sprite = LeaderboardSprite [1];
			}
		}
	}
}
