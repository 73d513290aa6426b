using UnityEngine;
using System.Collections;

/// <summary>
/// Progress bar that grows from zero toward a target x scale, moving the head marker along with the
/// bar's right edge.
/// </summary>
public class ScaleTarget : MonoBehaviour {

    float targetValue;
    public RectTransform mySelf;
    public RectTransform head;
    const int Width = 500;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}

    public void TargetScale(float value)
    {
        targetValue = value;
        // Restarting from 0 means the animation always grows, which the loop's exit condition
        // depends on.
        mySelf.localScale = new Vector3(0, 1, 1);
        StopCoroutine("scaleAniamtion");
        StartCoroutine("scaleAniamtion");
    }

    /// <summary>
    /// Each step closes 10% of the remaining gap every 0.03 s. Lerp only approaches the target, so
    /// the loop ends once the gap is under 0.001.
    /// </summary>
    IEnumerator scaleAniamtion()
    {

        do
        {
            mySelf.localScale = new Vector3(Mathf.Lerp(mySelf.localScale.x, targetValue, 0.1f), mySelf.localScale.y, mySelf.localScale.z);
            // Width is the bar's full length in units, so a scale of 0.5 puts the head 250 units
            // right of the bar's origin.
            head.anchoredPosition = new Vector3(Width * mySelf.localScale.x + mySelf.anchoredPosition.x, head.anchoredPosition.y);
            yield return new WaitForSeconds(0.03f);
        } while (targetValue - mySelf.localScale.x > 0.001f);
        Debug.Log(mySelf.localScale.x + " " + targetValue);
        
    }
}
