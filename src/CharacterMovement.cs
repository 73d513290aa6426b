/*
 * Moves a character along a queue of path points that other code appends through AddPath, and
 * judges whether the player's device tilt matches the slope ahead. Each physics step picks a speed
 * from the game mode flags in GameController.gamePlay and steps toward path[0]. When that point is
 * reached, the step counter advances, the point is dropped, and the required direction is set from
 * the next segment's angle and the recorded height extremes. The tilt is compared with that
 * direction, and mismatches raise deathCount until the death coroutine ends the game. Other
 * coroutines sample the accelerometer and smooth the body's z rotation, and ResetCharacter or
 * ResetByReturn restart it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Spine;
using Spine.Unity;
using UnityEngine.UI;

public class CharacterMovement : MonoBehaviour {
    public static CharacterMovement instance;
    public bool pause;
    public Vector3 prePosition;
    Vector3 startPosition;
    public Transform yDetection;
    public bool IsGrounded;
    public float speed;
    public MeshRenderer CharGraphic;
    public SkeletonAnimation CharAnim;
    public bool jumping;

    /// <summary>
    /// Waypoints still ahead; index 0 is the current target. On arrival FixedUpdate reads path[1]
    /// to path[3], so four or more points must be queued.
    /// </summary>
    public List<Vector3> path = new List<Vector3>();

    public float maxAvailableWrong;
    public float HandlerMinHeight, HandlerMaxHeight;

    public float HandlerMinWidth, HandlerMaxWidth;

    /// <summary>
    /// Within a 31-step block, steps 6 to 25 are the ones where a tilt over ground type 1 counts
    /// against the player.
    /// </summary>
    public int FL = 350, FU = 500;

    public CanvasGroup TutorialPanel;
    public CanvasGroup UpDownPanel;
    public Image Up, Down;
    public Sprite[] UpImage, DownImage;

    /// <summary>
    /// Tilt mismatches piled up since the last reset; above 1 it triggers slow motion during guided
    /// steps and death otherwise.
    /// </summary>
    public int deathCount;
    /// <summary>
    /// Tilt read from the accelerometer in FixedUpdate: 2 below -10 degrees, 1 at 11 or more, 0 in
    /// between.
    /// </summary>
    public int CharacterRotation;
    int preRotation;
    /// <summary>
    /// Waypoints reached since the last reset. It drives scoring every 31 steps and the step
    /// windows in which hints show and mismatches count.
    /// </summary>
    public int count;
    int totalCount, index;

    public int Score;
    public TextMesh ScoreT;

    public bool death, RightSide, RightSide2;

    bool rotateStatus;

    float RightSideDistance;

    public float targetRotation;

    [SerializeField]
    int direction = 1;

    bool FirstStep;

    float currentTime;
    bool TimeCaculate;

    bool left, right;

    int preClick;

    int i;

    float rotateValue;
    public int rotateMain;

    public GameObject particleObject;

    public float specialX;

    bool Right, Left;

    public BgMovement Cloud;
    public BgMovement Front;
    public BgMovement Back;

    public Animation Lighting;

    public bool returned;

    public float preSpeed;

    /// <summary>
    /// Both are captured here: startPosition is where the full restart returns the character's x
    /// and z; prePosition, where a continue resumes, moves to the place of each death.
    /// </summary>
    private void Awake(){
        instance = this;
        prePosition = transform.position;
        startPosition = transform.position;
    }

    // Use this for initialization
    void Start () {
        particleObject.SetActive(false);
        TutorialPanel.animation["LineLooping"].speed = 0.35f;
	    speed = 0.1f;
        count = 0;

        StartCoroutine(RotateByDevices());
        StartCoroutine(RotateAnimation());

        CharGraphic = transform.GetChild(0).GetComponent<MeshRenderer>();
        CharAnim = transform.GetChild(0).GetComponent<SkeletonAnimation>();

        CameraFollow.instance.control = false;
        Input.gyro.enabled = true;

        StartCoroutine(DebugRotate());
	}

    /// <summary>
    /// Shows or hides the character's mesh without stopping movement or coroutines.
    /// </summary>
    public void ActiveCharMesh(bool status){
        CharGraphic.enabled = status;
    }

    IEnumerator UpdateTimeText(){
        List<Text> timeText = new List<Text>();
        List<Text> RemoveText = new List<Text>();
        while(true){
            for(int i = 0; i < timeText.Count; i++){
                string name = timeText[i].gameObject.name;
                if(PlayerPrefs.HasKey("TimeEvent" + name)){
                    var saveTime = System.DateTime.Parse(PlayerPrefs.GetString("TimeEvent" + name + "Time"));
                    var timeDif  = saveTime - System.DateTime.Now;
                    int difSec = (int)(PlayerPrefs.GetInt("TimeEvent" + name + "totalSec") - timeDif.TotalSeconds);
                    if(difSec <= 0){
                        RemoveText.Add(timeText[i]);
                    }
                    else{
                        timeText[i].text = difSec.ToString();
                    }
                }
            }

            for(int i = 0; i < RemoveText.Count; i++){
                timeText.RemoveAt(timeText.IndexOf(RemoveText[i]));
            }
            RemoveText.Clear();
            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// Reduces accelerometer noise to the most frequent whole-degree tilt. Each round takes five
    /// samples 0.02 s apart, counts each int value, then writes the winner to rotateMain and waits
    /// 0.1 s, so it updates about every 0.2 s.
    /// </summary>
    IEnumerator RotateByDevices(){
        bool check = true;
        int preSaveValue = 0;
        Dictionary<int,int> CountList = new Dictionary<int, int>();
        while(true){
            int checkValue = 0;
            int checkNum = 0;
            check = true;
            do{
                rotateValue = Input.acceleration.x * 90 * -1;
                // A first sighting is stored as 0, not 1, so each count is one below the number of
                // samples. The ranking between values is unchanged.
                if(!CountList.ContainsKey((int)rotateValue)){
                    CountList.Add((int)rotateValue,0);    
                }
                else{
                    CountList[(int)rotateValue] += 1;
                }
                yield return new WaitForSeconds (0.02f);
                checkNum++;
                if(checkNum >= 5){
                    check = false;
                }
            }while(check);

            foreach(int key in CountList.Keys){
                // Using >= lets a later key win a tie. Example: samples 12, 12, 13, 12, 13 give
                // 12:2 and 13:1, so rotateMain becomes 12.
                if(CountList[key] >= checkValue){
                    preSaveValue = key;
                    checkValue = CountList[key];
                }
            }

            rotateMain = preSaveValue;

            yield return new WaitForSeconds (0.1f);
            CountList.Clear();
        }
    }

    /// <summary>
    /// Idle loops on track 0. Jump plays once on track 1 above it, and FixedUpdate returns to idle
    /// when track 1 empties.
    /// </summary>
    public void CharAnimation(string AnimName){
        if(AnimName == "idle_anm"){
            CharAnim.state.SetAnimation(0, AnimName, true);
        }
        if(AnimName == "jump_anm"){
            CharAnim.state.SetAnimation(1, AnimName, false);
            jumping = true;
        }
    }

    IEnumerator Tutorial(){
        yield return new WaitForSeconds(0.1f);
        if(GameController.instance.gamePlay[1]){
            TutorialPanel.gameObject.SetActive(true);
            ChangeCharacter.instance.ResetCharacter();
            TutorialPanel.interactable = true;
            TutorialPanel.blocksRaycasts = true;
            TutorialPanel.alpha = 1;
            StopCoroutine("closeHints");
            GameController.instance.Situation = 4;
        }
    }

    /// <summary>
    /// Logs a start event tagged by the FirstLaunch preference. Only in tutorial mode (gamePlay[1])
    /// does it start play, hide the tutorial panel, start the loop sound and show the up/down
    /// indicators.
    /// </summary>
    public void CloseTutorial(){
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        var properties = new Hashtable (){
            {"gamePlayed",GameController.instance.gamePlayed.ToString()}
        };

        if(PlayerPrefs.GetInt("FirstLaunch") == 1){
            EvsarixSetup.instance.FlurryReporter("[Group A] Tap Start Game",properties);
        }
        else{
            EvsarixSetup.instance.FlurryReporter("[Group B] Tap Start Game",properties);
        }
        if(GameController.instance.gamePlay[1]){
            GameController.instance.Play();
            TutorialPanel.interactable = false;
            TutorialPanel.blocksRaycasts = false;
            TutorialPanel.alpha = 0;
            TutorialPanel.gameObject.SetActive(false);
            SoundManager.instance.PlayLoopSound(true);
            MovingObjectController.instance.control = false;
            UpDownPanel.alpha = 1;

            StartCoroutine("closeHints");
        }
    }

    IEnumerator closeHints(){
        yield return new WaitForSeconds (10);
    }

    IEnumerator DebugRotate(){
        while(true){
            Quaternion referenceRotation = Quaternion.identity;

            Quaternion deviceRotation = Input.gyro.attitude;
            // Quaternion which takes into account both the reference rotation and device rotation
            Quaternion eliminationOfXY = Quaternion.Inverse(Quaternion.FromToRotation(referenceRotation * Vector3.forward, deviceRotation * Vector3.forward));
            Quaternion rotationZ = eliminationOfXY * deviceRotation; // Quaternion which contains only the rotation around the Z axis of the device.

            float rollX = rotationZ.eulerAngles.x;
            float rollY = rotationZ.eulerAngles.y;
            float rollZ = rotationZ.eulerAngles.z;

            yield return new WaitForSeconds (1);
        }
    }

    private static Quaternion ConvertRotation(Quaternion q){
        return new Quaternion(q.x, q.y, -q.z, -q.w); 
    }

    private Quaternion GetRotFix(){
        if (Screen.orientation == ScreenOrientation.Portrait)
            return Quaternion.identity;
        
        if (Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.Landscape)
            return Quaternion.Euler(0,0,-90);
        
        if (Screen.orientation == ScreenOrientation.LandscapeRight)
            return Quaternion.Euler(0,0,90);
        
        if (Screen.orientation == ScreenOrientation.PortraitUpsideDown)
            return Quaternion.Euler(0,0,180);

        return Quaternion.identity;
    }

	/// <summary>
	/// Runs each physics step: sets speed by mode, ends a finished jump, then, while alive with
	/// points queued in mode 2 or 3, moves, scores, judges tilt and may start death.
	/// </summary>
	void FixedUpdate () {
        if (GameController.instance.gamePlay[0]){
            speed = 0;
        }
        else if (GameController.instance.gamePlay[2])
        {
            // Mode 2 speeds up from 0.1 at 0.01 per second and switches to mode 3 at 0.25, about
            // 15 seconds after starting at 0.1.
            if (speed < 0.1f){
                speed = 0.1f;
            }
            speed += 0.01f * Time.deltaTime;
            if(speed >= 0.25f)
                GameController.instance.ChangeGameMode(3);
        }
        else if (GameController.instance.gamePlay[3])
        {
            // Mode 3 keeps speeding up, more slowly, at 0.008 per second, and stops at 0.5.
            speed = Mathf.Min(speed + Time.deltaTime*0.008f, 0.5f);
        }

        if (jumping){
            if (CharAnim.state.GetCurrent(1) == null){
                CharAnim.state.ClearTracks();
                CharAnimation("idle_anm");
                jumping = false;
            }
        }

        if (GameController.instance.gamePlay[2] && ScoreManager.instance.Status == false){
            ScoreManager.instance.ActiveScore(true);
        }

        // The particle effect turns on once during steps 6 to 9; deathAnimation turns it off
        // again.
        if(count>5 && count < 10 && particleObject.activeSelf ==false){
            particleObject.SetActive(true);
        }




        if(path.Count>0 && death==false){

            if(GameController.instance.gamePlay[2] || GameController.instance.gamePlay[3]){
                ScoreManager.instance.ChangeScore(Score);

                if(RightSide2 == true){
                    // Guided slow motion: while the player has racked up mismatches early in a
                    // run, backgrounds and animation slow down and the character moves at 5% of
                    // speed.
                    if(deathCount > 1 && Score < 4 && count < 110){
                        Cloud.timeControl = 0.05f;
                        Front.timeControl = 0.05f;
                        Back.timeControl = 0.05f;
                        CharAnim.timeScale = 0.1f;
                        Lighting.Play();
                        // On a steep descent the target is shifted 0.5 right and z is flattened to
                        // 0, the same point the arrival check below measures against.
                        transform.position = Vector3.MoveTowards(transform.position, new Vector3 (path[0].x + RightSideDistance, path[0].y, 0), speed *0.05f);
                    }
                    else{
                        Cloud.timeControl = 1;
                        Front.timeControl = 1;
                        Back.timeControl = 1;
                        CharAnim.timeScale = 1.1f;
                        Lighting.Stop();
                        transform.position = Vector3.MoveTowards(transform.position, new Vector3 (path [0].x + RightSideDistance, path [0].y, 0), speed);
                    }
                }
                else{
                    if(deathCount > 1 && Score < 4 && count < 110){
                        Cloud.timeControl = 0.05f;
                        Front.timeControl = 0.05f;
                        Back.timeControl = 0.05f;
                        CharAnim.timeScale = 0.1f;
                        Lighting.Play();
                        transform.position = Vector3.MoveTowards(transform.position, path[0], speed * 0.05f);
                    }
                    else{
                        Cloud.timeControl = 1;
                        Front.timeControl = 1;
                        Back.timeControl = 1;
                        CharAnim.timeScale = 1.1f;
                        Lighting.Stop();
                        transform.position  = Vector3.MoveTowards (transform.position, path [0], speed);
                    }
                }

                if(FirstStep == true){
                    CameraFollow.instance.control = true;
                }
                else{
                    CameraFollow.instance.control = false;
                }

                // Arrival within 0.1 units of the (possibly offset) target. The angles below need
                // path[1] to path[3].
                if (Vector3.Distance (transform.position, new Vector3(path [0].x + RightSideDistance, path [0].y, 0)) < 0.1f) {

                    // The side offset starts when the next segment falls between -45 and -90
                    // degrees, or when it is flat and the one after falls that steeply.
                    if((calculateAnagle(path[1], path[2]) < -45 && calculateAnagle(path[1], path[2]) >= -90) ||
                        (calculateAnagle(path[1], path[2]) == 0 && calculateAnagle(path[2], path[3]) < -45 && calculateAnagle(path[2], path[3]) >= -90)){
                        RightSide2 = true;
                        RightSideDistance = 0.5f;
                    }
                    if(RightSide2 == true && calculateAnagle(path[1], path[2]) > 10 && calculateAnagle(path[1], path[2]) < 90){
                        RightSide2 = false;
                        RightSideDistance = 0;
                    }

                    totalCount++;
                    count++;

                    // Every 31st step scores a point and advances index, which wraps at
                    // GenerationLine.instance.count, into GroundType. Example: count 62 gives
                    // Score 2.
                    if(count%31 == 0){
                        Score += 1;
                        index++;
                        if(index>=GenerationLine.instance.count)
                            index = 0;

                        // Before the current point is removed, this scans the 31 points ahead for
                        // the lowest and highest y and the x of each. These bounds mark the
                        // valleys and peaks used below.
                        for(i = 0; i < 31; i++){
                            if (i == 0){
                                HandlerMinWidth = path[i].x;
                                HandlerMaxWidth = path[i].x;

                                HandlerMinHeight = path[i].y;
                                HandlerMaxHeight = path[i].y;
                            }

                            if(path[i].y<HandlerMinHeight){
                                HandlerMinWidth = path[i].x;
                                HandlerMinHeight = path[i].y;
                            }

                            if(path[i].y>HandlerMaxHeight){
                                HandlerMaxWidth = path[i].x;
                                HandlerMaxHeight = path[i].y;
                            }
                        }
                    }

                    path.RemoveAt (0);

                    FirstStep = true;
                }

                // Angles come from the next segment after removal: a rise of 10 to 90 degrees
                // needs tilt 2 and a fall of -10 to -90 needs tilt 1. The hint arrow T1S is dimmed
                // on falls.
                if(calculateAnagle(path[0], path[1]) > 10 && calculateAnagle(path[0], path[1]) <= 90){
                    GenerationLine.instance.T1S.color = new Color (1,1,1,1);
                    direction = 2;
                }
                if(calculateAnagle(path[0], path[1]) < -10 && calculateAnagle(path[0], path[1]) >= -90){
                    GenerationLine.instance.T1S.color = new Color (1,1,1,0.5f);
                    direction = 1;
                }

                // Near the block's lowest point, within maxAvailableWrong above it, the player
                // must already tilt up (2) before step 90 and again in steps 97 to 109.
                if(path[0].y >= HandlerMinHeight){
                    if(path[0].y <= HandlerMinHeight + maxAvailableWrong && count < 90){
                        direction = 2;
                    }
                }

                if(path[0].y >= HandlerMinHeight){
                    if(path[0].y <= HandlerMinHeight + maxAvailableWrong && count >=97 && count <110){
                        direction = 2;
                    }
                }


                // Near the highest point, within maxAvailableWrong below it, the player must
                // already tilt down (1) before step 90.
                if(path[0].y <= HandlerMaxHeight){
                    if(path[0].y >= HandlerMaxHeight - maxAvailableWrong && count < 90){
                        direction = 1;
                    }
                }

                if(count<20){
                    direction = 3;
                }

                // While the score is under 4, hint objects T1 and T2 are switched on and off in
                // set step windows (T2 for down tilts in steps 65 to 99, T1 around steps 62 to 69
                // and 97 to 109).
                if(direction == 1 && count>64 && count < 100 && Score <4 && GenerationLine.instance.T2.gameObject.activeSelf==false){
                    GenerationLine.instance.T1.SetActive(false);
                    GenerationLine.instance.T2.SetActive(true);
                }
                if(count>=97 && Score <4 && GenerationLine.instance.T2.gameObject.activeSelf==true){
                    GenerationLine.instance.T2.SetActive(false);
                }
                    

                if((count>61 && count < 70) ||(count>=97 && count<110 && direction == 2)){
                    if(Score <4 && GenerationLine.instance.T1.gameObject.activeSelf==false){
                        GenerationLine.instance.T1.SetActive(true);
                    }
                }
                if(count>=110 && Score <4 && GenerationLine.instance.T1.gameObject.activeSelf==true){
                    GenerationLine.instance.T1.SetActive(false);
                }
                    



                // Any tilt over ground type 1 in the middle of a block (steps 6 to 25 of 31)
                // counts as a mismatch.
                if(GenerationLine.instance.GroundType[index] == 1 && CharacterRotation != 0 && (count)%31>5 && (count)%31<26){
                    deathCount++;
                }
                // Near a peak or valley, or before step 64, mismatches count only in the guided
                // window (score up to 4, steps 62 to 109). Elsewhere they count unless the
                // character is jumping.
                if(path[0].y >= HandlerMinHeight && path[0].y <= HandlerMinHeight + maxAvailableWrong
                    || path[0].y <= HandlerMaxHeight && path[0].y >= HandlerMaxHeight - maxAvailableWrong
                    || count<64){
                    if(Score <=4 && count > 61 && count < 110){
                        if(direction == 1){
                            if(CharacterRotation != 1){
                                deathCount++;
                            }
                            else if(Right || Left){
                                deathCount = 0;
                            }
                        }
                        else if(direction == 2){
                            if(CharacterRotation != 2){
                                deathCount++;
                            }
                            else if(Right || Left){
                                deathCount = 0;
                            }
                        }
                    }
                }
                else{
                    if(jumping == false){
                        if(direction == 1){
                            if(CharacterRotation != 1){
                                deathCount++;
                            }
                            else if(Right || Left){
                                deathCount = 0;
                            }
                        }
                        else if(direction == 2){
                            if(CharacterRotation != 2){
                                deathCount++;
                            }
                            else if(Right || Left){
                                deathCount = 0;
                            }
                        }
                    }
                }
                // Right and Left are true only while score is at most 4 and count is below 110, so
                // death below cannot happen in that window.
                if(Score <= 4 && count < 110){
                    Right = true;
                    Left = true;
                }
                else{
                    Right = false;
                    Left = false;
                }
                if(deathCount>1 && !GameController.instance.gamePlay[0] && Right == false && Left == false){
                    // Speed and position are saved so ResetByReturn can resume here. The coroutine
                    // is started by name so it can also be stopped by name.
                    preSpeed = speed;

                    death = true;
                    prePosition = transform.position;
                    CameraRotation.instance.onStart = true;
                    StartCoroutine("deathAnimation");
                }

                // Tilt is read directly from the accelerometer here, not from the smoothed
                // rotateMain. Sprites and sounds change only when the tilt class differs from the
                // last one.
                if(deathCount<=1 || Right == true || Left == true){
                    float acce = Input.acceleration.x * 90;
                    if(acce < -10){
                        targetRotation = 45;
                        CharacterRotation = 2;
                        if(preRotation!=CharacterRotation){
                            Up.sprite = UpImage[1];
                            Down.sprite = DownImage[0];
                            SoundManager.instance.PlayUpSound();
                        } 
                        preRotation = CharacterRotation;
                    }
                    else if(acce >= 11){
                        targetRotation = -45;
                        CharacterRotation = 1;
                        if(preRotation!=CharacterRotation){
                            Up.sprite = UpImage[0];
                            Down.sprite = DownImage[1];
                            SoundManager.instance.PlayDownSound();
                        } 
                        preRotation = CharacterRotation;
                        
                    }
                    else{
                        CharacterRotation = 0;
                        targetRotation = 0;
                        preClick=0;
                        if(preRotation!=CharacterRotation){
                            Up.sprite = UpImage[0];
                            Down.sprite = DownImage[0];
                        } 
                        preRotation = CharacterRotation;  
                    }
                }
            }
        }
            
	}

    /// <summary>
    /// Spins the character 25 degrees per tick and drops it 25 units per second for about one
    /// second, then hands the score to EndGame.
    /// </summary>
    IEnumerator deathAnimation(){
        UpDownPanel.alpha = 0;
        SoundManager.instance.PlayFailSound();
        MovingObjectController.instance.control = true;
        CameraFollow.instance.control = false;
        float currentTime = Time.time;
        Transform own = this.gameObject.transform;
        do{
            own.Rotate (0, 0, -25);
            own.Translate (0, -1f * Time.deltaTime * 25, 0);
            yield return new WaitForSeconds(.01f);
        }while((Time.time - currentTime) < 1);

        particleObject.SetActive(false);
        GameController.instance.EndGame (Score);
    }

    /// <summary>
    /// Full restart: clears the path and counters, puts the character back at its start x and z at
    /// height 5, and resets speed to 0.1 and score to 0.
    /// </summary>
    public void ResetCharacter(){
        index = 0;
        totalCount = 0;
        path.Clear ();
        FirstStep = false;
		transform.position = startPosition;
        transform.position = new Vector3 (transform.position.x, 5, transform.position.z);
        count = 0;
        Score = 0;
        deathCount = 0;
        speed = 0.1f;
    }

    /// <summary>
    /// Continue: like ResetCharacter but resumes at the death position with the saved speed and
    /// keeps Score. Count restarts at 0, so the step windows replay against the kept score.
    /// </summary>
    public void ResetByReturn(){
        index = 0;
        totalCount = 0;
        path.Clear ();
        FirstStep = false;
        transform.position = prePosition;
        transform.position = new Vector3 (transform.position.x, 5, transform.position.z);
        count = 0;
        deathCount = 0;
        speed = preSpeed;
        returned = true;
    }

    public void AddPath(Vector3 position) {
		path.Add (position);
    }

    /// <summary>
    /// Only widens the current bounds, never narrows them, and needs 31 or more points queued.
    /// </summary>
    public void calculateMaxMinHeight(){
        for(i = 0; i < 31; i++){
            if(path[i].y<HandlerMinHeight){
                HandlerMinHeight = path[i].y;
            }

            if(path[i].y>HandlerMaxHeight){
                HandlerMaxHeight = path[i].y;
            }
        }
    }

    /// <summary>
    /// Returns the segment's angle in degrees, -180 to 180. Example: (0,0) to (1,1) gives 45, and
    /// Vector3 points lose z on conversion.
    /// </summary>
    public float calculateAnagle(Vector2 from, Vector2 to){
        var dir = to - from;
        return Mathf.Atan2 (dir.y, dir.x) * Mathf.Rad2Deg;
    }

    /// <summary>
    /// Every 0.03 s while not dying, eases the body's z angle toward rotateMain. Each tick moves rv
    /// a fraction 12dt/(1+12dt) of the way, for example about 0.19 at dt 0.02.
    /// </summary>
    IEnumerator RotateAnimation(){
        float rv = 0.0f;
        
        while(true){
            if(deathCount <= 1){
                transform.eulerAngles = new Vector3 (0,0,Mathf.LerpAngle(transform.eulerAngles.z, rotateMain, 5 * Time.deltaTime));
                rv = (rv + instance.rotateMain * Time.deltaTime * 12.0f) / (1 + Time.deltaTime * 12.0f);
                transform.eulerAngles = new Vector3(0, 0, rv);
            }
            
            
            yield return new WaitForSeconds(0.03f);
        }
    }
}
