/*
 * Periodically plays one of three background events near the camera: a skeleton animation, or one
 * of two sprites crossing the view. PlayingAnimation polls every half second and, when nothing is
 * playing, picks an event whose allowed range widens as CharacterMovement's Score rises. It starts
 * the matching coroutine and plays a sound 0.2 seconds later. Each event coroutine clears playing
 * after a random pause, which gates the next pick; when control is true the visuals are skipped
 * and only the pause runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MovingObjectController : MonoBehaviour {
	public static MovingObjectController instance;
	public int index;
	private const float randomTimeMin = 2f;
	private const float randomTimeMax = 10f;
	private const float randomPositionYMin = 4f;
	private const float randomPositionYMax = 8f;
	private const float screenDistance = 10f;
	private const float screenX = 5f;
	private const int animCount = 3; 

	private float randomTimeM;

	private const int poss = 10;
	private const float speed = 15f;
	private float randomTime;


	public SkeletonAnimation ownAnim;
	public MeshRenderer object1Rend;
	public SpriteRenderer[] object2Rend;
	public bool control;
	bool playing;
	int pos;

	public Transform cameraLocation;
	public Transform[] ObjectLocation;

	void Awake(){
		instance = this;
	}

	// Use this for initialization
	void Start () {
		StartCoroutine (PlayingAnimation ());
	}
	
	// Update is called once per frame
	void Update () {
	
	}


	IEnumerator PlayingAnimation(){
		while (true) {
			// Integer Random.Range excludes its maximum, so a Score of 12 gives min 2 and always
			// picks event 2. Below 10, Random.Range(3, 3) returns 3, which fails index <
			// animCount, so nothing starts.
			int min = 0;
			if (CharacterMovement.instance.Score >= 20) {
				min = 0;
			} else if (CharacterMovement.instance.Score >= 15) {
				min = 1;
			} else if (CharacterMovement.instance.Score >= 10) {
				min = 2;
			} else {
				min = 3;
			}
			// The upper bound of the pause shrinks with score and is floored at 5; for example, a
			// Score of 60 gives 10 - 3 = 7.
			randomTimeM = randomTimeMax - CharacterMovement.instance.Score/20;
			if (randomTimeM < 5) {
				randomTimeM = 5;
			}
			index = Random.Range(min, animCount);
			if (!playing && index < animCount) {
				playing = true;
				if (index == 0) {
					StartCoroutine(PlayAnimation ());
				} else if(index == 1 || index == 2) {
					StartCoroutine (MovingObject (index));
				}
				yield return new WaitForSeconds (0.2f);
				SoundManager.instance.Play1000m ();
			}
			yield return new WaitForSeconds (0.5f);
		}
	}


	IEnumerator PlayAnimation(){
		randomTime = Random.Range (randomTimeMin, randomTimeM);
		if (!control) {
			ObjectLocation [0].position = new Vector3(cameraLocation.position.x, Random.Range(randomPositionYMin, randomPositionYMax) + cameraLocation.position.y, 12);
			ownAnim.state.SetAnimation (0, "ufo_anim", false);
			do {
				yield return new WaitForSeconds (.1f);
				object1Rend.enabled = true;
			} while(ownAnim.state.GetCurrent (0) != null);
			object1Rend.enabled = false;
			yield return new WaitForSeconds (randomTime);
			playing = false;
		} else {
			yield return new WaitForSeconds (randomTime);
			playing = false;
		}
	}

	IEnumerator MovingObject(int index){
		randomTime = Random.Range (randomTimeMin, randomTimeM);
		if (!control) {
			if (index == 1) {
				// Starts 10 units right of the camera and 4 to 8 units above it, then slides left
				// at about 8.6 units per second (15 × 4/7) until it is 10 units left of the
				// camera's current x.
				ObjectLocation [index].position = new Vector3 (cameraLocation.position.x + screenDistance, Random.Range (randomPositionYMin, randomPositionYMax) + cameraLocation.position.y, 12);
				object2Rend [0].gameObject.SetActive (true);
				while (ObjectLocation [index].position.x >= cameraLocation.position.x - screenDistance) {
					ObjectLocation [index].Translate (Vector3.left * speed * (4f/ 7f) * Time.deltaTime);
					yield return new WaitForSeconds (.01f);
				}
				object2Rend [0].gameObject.SetActive (false);
			}
			if (index == 2) {
				ObjectLocation [index].position = new Vector3 (cameraLocation.position.x + screenDistance, Random.Range (randomPositionYMin, randomPositionYMax) + cameraLocation.position.y, 12);
				object2Rend [1].gameObject.SetActive (true);
				while (ObjectLocation [index].position.x >= cameraLocation.position.x - screenDistance) {
					// This sprite moves diagonally in world space, 30 units left and 7.5 units
					// down per second.
					ObjectLocation [index].Translate (-(speed * 2) * Time.deltaTime, -(speed / 2) * Time.deltaTime, 0, Space.World);
					yield return new WaitForSeconds (.01f);
				}
				object2Rend [1].gameObject.SetActive (false);
			}
			yield return new WaitForSeconds (randomTime);
			playing = false;
		} else {
			yield return new WaitForSeconds (randomTime);
			playing = false;
		}
	}
}
