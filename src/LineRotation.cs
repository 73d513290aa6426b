/*
 * Pulses the RectTransform's Y scale up and down between 0 and 1 forever, starting one second
 * after Start, with X and Z left unchanged.
 */
using UnityEngine;
using System.Collections;

public class LineRotation : MonoBehaviour {
	private const float speed = 2;
	public float DelayTime;
	RectTransform trans;

	// Use this for initialization
	void Start () {
		trans = GetComponent<RectTransform> ();
		StartCoroutine (rotateObject());
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	IEnumerator rotateObject(){
		yield return new WaitForSeconds (1);
		// situation 1 shrinks and 0 grows, flipping only at the limits, and clamping keeps the
		// scale within [0, 1]; each 0.1-second tick moves by speed × deltaTime, about 0.033 at 60
		// frames per second.
		int situation = 0;
		while (true) {
			if(trans.localScale.y >= 1 ){
				situation = 1;

			}
			if(trans.localScale.y <= 0){
				situation = 0;
			}
			if (situation == 1) {
				trans.localScale = new Vector3 (trans.localScale.x, trans.localScale.y - (speed * Time.deltaTime), trans.localScale.z);
			} else {
				trans.localScale = new Vector3 (trans.localScale.x, trans.localScale.y + (speed * Time.deltaTime), trans.localScale.z);
			}
			if (trans.localScale.y > 1) {
				trans.localScale = new Vector3 (trans.localScale.x, 1, trans.localScale.z);
					
			}
			if (trans.localScale.y < 0) {
				trans.localScale = new Vector3 (trans.localScale.x,0, trans.localScale.z);

			}
			yield return new WaitForSeconds(0.1f);
		}
	}
}
