/*
 * Scrolls this object steadily to the left and recycles a ring of child pieces. Every 0.1 s, any
 * child whose x lies more than -valueAvailable behind the camera is placed SpiritDistacne to the
 * right of the previous child in the array. Reset restores the positions that Start saved.
 */
using UnityEngine;
using System.Collections;

public class BgMovement : MonoBehaviour {

	const float ProgramRun = 0.1f;
	public float speed;

	public Transform MainCamera;

	Vector3 prePosition;
	public Transform[] ChildObject;
	public Vector3[] ChildObjectStartPosition;
	public float SpiritDistacne;
	public float timeControl;

	public float valueAvailable = -1;

	void Start(){
		prePosition = transform.position;
		ChildObjectStartPosition = new Vector3[ChildObject.Length];
		for(int i = 0; i< ChildObjectStartPosition.Length;i++){
			ChildObjectStartPosition [i] = ChildObject [i].position;
		}
		StartCoroutine ("BackgroundMovement");
		timeControl = 1f;
	}
	void FixedUpdate(){
		// Lerping toward a point 0.5 to the left moves 0.5·timeControl/speed per fixed step; speed
		// 10 with timeControl 1 gives 0.05.
		transform.position = Vector3.Lerp (transform.position, new Vector3 (transform.position.x - 0.5f, transform.position.y, transform.position.z), 1f / speed * timeControl);
	}
	IEnumerator BackgroundMovement(){
		while(true){
			for(int i = 0; i <ChildObject.Length; i++){
				if (ChildObject [i].position.x - MainCamera.position.x < valueAvailable) {
					// Index 0 follows the last child, so the array order forms a loop.
					int z = i - 1;
					if (z < 0){
						z = ChildObject.Length - 1;
						
					}
					ChildObject [i].position = new Vector3 (ChildObject [z].position.x + SpiritDistacne,
												ChildObject [z].position.y,
												ChildObject [z].position.z);
				}
			}
			yield return new WaitForSeconds (ProgramRun);
		}
	}
	public void Reset(){
		transform.position = prePosition;
		for(int i = 0; i< ChildObjectStartPosition.Length;i++){
			ChildObject [i].position = ChildObjectStartPosition [i];
		}
	}
}
