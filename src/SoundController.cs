/*
 * Drives a volume slider and a mute button, with the level kept in PlayerPrefs under ALLSound.
 * Start places the control handle and the mainControl marker at the stored level along the track
 * between MinimunD and MaximunD. Dragging or clicking clamps the pointer x to that track, converts
 * it back to a level from 0 to 1, stores it and asks SoundManager to apply it. Update mutes or
 * unmutes the listed sources depending on whether the stored level is 0.
 */
using UnityEngine;
using UnityEngine.UI;
public class SoundController : MonoBehaviour {

    public AudioSource[] ALLSound;
    public Image SoundButton;
    public Sprite[] mainTexture;
    float volume;

    public RectTransform MinimunD;
    public RectTransform MaximunD;
    public RectTransform control;

    public RectTransform mainControl;

	// Use this for initialization
    void Start()
    {
        volume = PlayerPrefs.GetFloat("ALLSound");

        // Level to position: x = min + volume * (max - min). With min 100, max 500 and volume
        // 0.25, both markers go to x = 200.
        control.position = new Vector3(volume * (MaximunD.position.x - MinimunD.position.x) + MinimunD.position.x, control.position.y, 0);
        mainControl.position = new Vector3(volume * (MaximunD.position.x - MinimunD.position.x) + MinimunD.position.x, mainControl.position.y, 0);

        Debug.Log(MinimunD.position);
        Debug.Log(MaximunD.position);
        Debug.Log(control.position);
    }
	
	// Update is called once per frame
	void Update () {
        // A volume of 0, the mute switch's other value, mutes every source. Only the last source
        // is checked to detect a change.
        if (ALLSound.Length > 1)
        {
            // Only an exact 0 mutes the sources; any small positive level from the slider keeps
            // them audible.
            if (PlayerPrefs.GetFloat("ALLSound") == 0)
            {
                if(!ALLSound[ALLSound.Length - 1].mute)
                {
                    for (int x = 0; x < ALLSound.Length; x++)
                    {
                        ALLSound[x].mute = true;
                    }
                }
            }
            else
            {
                if (ALLSound[ALLSound.Length - 1].mute)
                {
                    for (int x = 0; x < ALLSound.Length; x++)
                    {
                        ALLSound[x].mute = false;
                    }
                }
            }
        }
        
	}

    public void MoveBar(RectTransform barbutton)
    {
        // The raw screen x is compared with RectTransform world x, which match only on a Screen
        // Space Overlay canvas.
        float x;
        x = Input.mousePosition.x;
        if (x < MinimunD.position.x)
            x = MinimunD.position.x;
        if (x > MaximunD.position.x)
            x = MaximunD.position.x;

        barbutton.position = new Vector3(x, barbutton.position.y, barbutton.position.z);
        mainControl.position = new Vector3(x, mainControl.position.y, mainControl.position.z);

        // Position to level, the reverse of Start's mapping: with min 100, max 500 and a clamped x
        // of 400, volume is 300 / 400 = 0.75. The clamp above keeps it between 0 and 1.
        volume = (x- MinimunD.position.x) / (MaximunD.position.x - MinimunD.position.x);
        PlayerPrefs.SetFloat("ALLSound", volume);
        SoundManager.instance.ChangeSoundVolume();
    }

    /// <summary>
    /// Same conversion as MoveBar, but it always moves the control handle rather than a handle
    /// passed in.
    /// </summary>
    public void MovebarWithClick(RectTransform bg)
    {
        float x;
        x = Input.mousePosition.x;
        if (x < MinimunD.position.x)
            x = MinimunD.position.x;
        if (x > MaximunD.position.x)
            x = MaximunD.position.x;

        control.position = new Vector3(x, control.position.y, control.position.z);
        mainControl.position = new Vector3(x, mainControl.position.y, mainControl.position.z);
        volume = (x - MinimunD.position.x) / (MaximunD.position.x - MinimunD.position.x);
        PlayerPrefs.SetFloat("ALLSound", volume);
        SoundManager.instance.ChangeSoundVolume();
    }

    /// <summary>
    /// Toggles between exactly 1 and 0, so any level in between, as set by the slider, becomes 1.
    /// It neither moves the slider markers nor calls ChangeSoundVolume; the change reaches the
    /// sources only through Update's mute pass.
    /// </summary>
    public void SwitchSound()
    {
        if (PlayerPrefs.GetFloat("ALLSound") == 1)
        {
            PlayerPrefs.SetFloat("ALLSound", 0);
            SoundButton.sprite = mainTexture[0];
        }
        else
        {
            PlayerPrefs.SetFloat("ALLSound", 1);
            SoundButton.sprite = mainTexture[1]; 
        }
    }
}
