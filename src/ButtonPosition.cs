/*
 * Moves the RectTransform own either at once onto Target or ownPos, or smoothly toward a given
 * target. It also forwards an unlock request for the chosen character.
 */
using UnityEngine;
using System.Collections;

public class ButtonPosition : MonoBehaviour {
	public RectTransform own;
	public RectTransform Target;
	public RectTransform ownPos;

	public void unlockChar(){
		EvsarixSetup.instance.Unlock (ChangeCharacter.instance.chooseCharacter);
	}

	public void ChangePosition(bool target){
		RectTransform pos;
		if (target) {
			pos = Target;
		} else {
			pos = ownPos;
		}
		own.position = pos.position;
	}

	public void ChangePositionSmooth(RectTransform target){
		Target = target;
		// Stopping the running coroutine first lets a new target replace a move in progress.
		StopAllCoroutines ();
		StartCoroutine ("ChangePositionS");
	}
	/// <summary>
	/// Each 0.03 s step covers 40% of the remaining x and y distance. The do-while takes at least
	/// one step and ends once both axes are within 0.1.
	/// </summary>
	IEnumerator ChangePositionS(){
		
		do {
			own.position = new Vector3 (Mathf.Lerp (own.position.x, Target.position.x, 0.4F),Mathf.Lerp (own.position.y, Target.position.y, 0.4F),own.position.z);
			yield return new WaitForSeconds(0.03f);
		} while(own.position.x < Target.position.x - 0.1F || own.position.x > Target.position.x + 0.1F || own.position.y < Target.position.y - 0.1F || own.position.y > Target.position.y + 0.1F );

	}
}
