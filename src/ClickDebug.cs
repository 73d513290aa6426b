using UnityEngine;

/// <summary>
/// Logs button clicks for checking UI wiring.
/// </summary>
public class ClickDebug : MonoBehaviour {

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void DebugLog(){
        Debug.Log("You Clicked.");
    }
}
