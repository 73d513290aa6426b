/*
 * Singleton camera that, while control is true, follows the player each frame, 4 units ahead in x
 * at the same y, keeping its own z. ResetCamera restores the position from Awake.
 * SetCameraPosition jumps to CharacterMovement's first path point, so that path must be non-empty.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour {
	public static CameraFollow instance;
	[SerializeField]private Transform player;
	public bool control;
	const float distance=4;
	Vector3 prePosition;

	void Awake(){
		instance = this;
		prePosition = transform.position;
	}
	void Start () {
	
	}
	
	void Update () {
		if (control) {
			transform.position = new Vector3(player.position.x + distance, player.position.y, transform.position.z);
			
		}
	}
	public void ResetCamera(){
		transform.position = prePosition;
	}
	public void SetCameraPosition(){
		transform.position = new Vector3(CharacterMovement.instance.path[0].x + distance, CharacterMovement.instance.path[0].y, transform.position.z);
	}
}
