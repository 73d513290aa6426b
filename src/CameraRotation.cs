/*
 * Rolls the camera about z toward CharacterMovement.rotateMain, or its negation when revert is
 * set, and Fixed holds it at zero. The smoothing rate is parsed each frame from the Multipler
 * text, so that text must parse as a float.
 */
using UnityEngine;
using UnityEngine.UI;
public class CameraRotation : MonoBehaviour {
	public static CameraRotation instance;
	public bool onStart;
	private float rotateValue;
	private float cameraLocalRo;
	public bool revert;
	public Text Multipler;
	public bool Fixed;
	void Awake(){
		instance = this;
	}
	void Start () {
		onStart = true;
	}
	
	void Update () {
		if (onStart) {
			cameraLocalRo = float.Parse(Multipler.text);
			if(Fixed){
				transform.eulerAngles = new Vector3 (0, 0, 0);
			}else{
				if (!revert) {
					// Implicit Euler step: new = (old + target·k·dt) / (1 + k·dt). For example,
					// old 0, target 10 and k·dt 1 give 5.
					rotateValue = (rotateValue + CharacterMovement.instance.rotateMain * Time.deltaTime * cameraLocalRo) / (1 + Time.deltaTime * cameraLocalRo);
				} else {
					rotateValue = (rotateValue + CharacterMovement.instance.rotateMain * -1 * Time.deltaTime * cameraLocalRo) / (1 + Time.deltaTime * cameraLocalRo);
				}
				transform.eulerAngles = new Vector3 (0, 0, rotateValue);
			}
		
		}
	}

}
