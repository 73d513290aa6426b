/*
 * Keeps the score text and its background copy in step. Both show the same number, are shown or
 * hidden together, and can be moved back to the world positions captured in Start.
 */
using UnityEngine;
using UnityEngine.UI;
public class ScoreManager : MonoBehaviour {

    public static ScoreManager instance;
    public bool Status;
    public Text Score;
    public Text ScoreBg;
    public Vector3 SPrePosition;
    public Vector3 SBgPrePosition;
    
    void Awake()
    {
        instance = this;
    }
	// Use this for initialization
    void Start()
    {
        // World positions captured at start, which resetPosition restores.
        SPrePosition = Score.rectTransform.position;
        SBgPrePosition = ScoreBg.rectTransform.position;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void ChangeScore(int score)
    {
        Score.text = score.ToString();
        ScoreBg.text = score.ToString();
    }

    public void ActiveScore(bool status)
    {
        Score.enabled = status;
        ScoreBg.enabled = status;
        // Status mirrors the last value passed here.
        Status = status;
    }

    public void resetPosition()
    {
        Score.rectTransform.position = SPrePosition;
        ScoreBg.rectTransform.position = SBgPrePosition;
    }
}
