using UnityEngine;

/// <summary>
/// Inspector-callable helpers for logging messages and the RectTransform position.
/// </summary>
public class DebugUse : MonoBehaviour {

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void DebugString(string message){
        Debug.Log(message);
    }

    public void DebugRectTransform(){
        RectTransform debugRect = GetComponent<RectTransform>();
        Debug.Log(debugRect.position);
    }
}
