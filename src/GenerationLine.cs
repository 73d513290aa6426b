/*
 * Lays an endless track of Bezier ground segments from a fixed pool of count line objects, plus
 * one extra FakeLine that is never recycled. Start builds the pool, and Update sends the oldest
 * segment to the far end and rebuilds its mesh through CreateMesh. UpdateLocation chains each
 * segment from lastPosition and shapes it from a random chance roll and numCount, which covers the
 * tutorial, the early stages and later play. It stores the segment's GroundType and downward flag
 * in slot-parallel lists and passes them to calculate2DPoints. ResetPosition regenerates the whole
 * pool ahead of the character.
 */
using UnityEngine;
using System.Collections.Generic;

public class GenerationLine : MonoBehaviour {

	public static GenerationLine instance;
	[SerializeField] private Transform player;
	[SerializeField] private GameObject line;
	public GameObject FakeLine;
	public BezierCollider2D FakeLineScript;
	public LineRenderer FakeLineR;

	private const float TutorialX = 10;
	private const float MiniumunAvailX = 2;

	private const float HandlerMinX = 5;
	private const float HandlerMaxX = 10;
	private const float SecondPointMinX = 5;
	private const float SecondPointMaxX = 10;
	private const float SecondPointMinXFlat = 10;
	private const float SecondPointMaxXFlat = 20;
	private const float HandlerHighMinY = 10;
	private const float HandlerHighMaxY = 15;
	private const float HandlerHighMinYHill = 10;
	private const float HandlerHighMaxYHill = 20;

	/// <summary>
	/// Thresholds on the per-segment chance roll: below 0.4 asks for a flat segment, below 0.6 a
	/// tall hill, and up to 1 a smaller hill.
	/// </summary>
	private const float flatP = 0.4f;
	private const float hillP = 0.6f;
	private const float smallHillP = 1;
	/// <summary>
	/// Also used as the pool size when wrapping slot indexes, so reading the previous slot from
	/// slot 0 relies on count being 10: slot 0 maps to 10, and 10 - 1 reads slot 9.
	/// </summary>
	private const int FirstTenStage = 10;

	float randomHighHeight;
	float randomLastPoint;
	float randomXHandler;

	const float lineHeight = 0.5f;
	const float lineHighHeight = 9f;
	const float lineLowHeight = 0.5f;

	public Material normalLine;
	public Material specialLine;

	public List<GameObject> createdObject = new List<GameObject>();
	public List<LineRenderer> LineR = new List<LineRenderer>();
	public List<MeshRenderer> LineGround = new List<MeshRenderer>();
	public List<BezierCollider2D> createdObjectScript = new List<BezierCollider2D>();
	/// <summary>
	/// Per-slot segment kind passed to calculate2DPoints: 1 is flat, 2 has the first handler at y
	/// 0, 3 has the second handler at y 0, and 4 is any other shape.
	/// </summary>
	public List<int> GroundType = new List<int>();
	public List<bool> GroundTypeDown = new List<bool>();
	int index;
	/// <summary>
	/// Y of the previous segment's second handler, carried into the next segment's first handler.
	/// </summary>
	float lastHandlerY;

	const float groundLineMin = 15f; 
	const float groundLineMax = 15f; 
	int x;
	GameObject obj;
	BezierCollider2D objScript;
	bool checkHill;
	public int count = 10;
	public int numCount = 0;
	[SerializeField] private float lastPosition = 10;
	private int TutorialLineNum = 2;
	private int randomNum;

	public GameObject T1;
	public GameObject T2;
	public SpriteRenderer T1S;
	public SpriteRenderer T2S;

	void Awake(){
		instance = this;
	}

	// Use this for initialization
	void Start () {
		// GroundTypeDown is filled before any segment is built because UpdateLocation reads the
		// previous slot's flag, and for slot 0 that is slot 9.
		x = 0;
		while (x < count) {
			GroundTypeDown.Add (false);
			x++;
		}
		x = 0;
		while (x < count) {
			obj = Instantiate (line); 
			obj.name = "Line" + x;
			createdObject.Add (obj);
			objScript = obj.GetComponent<BezierCollider2D> ();
			createdObjectScript.Add (objScript);
			LineR.Add (obj.GetComponent<LineRenderer> ());
			GroundType.Add(4);
			UpdateLocation(obj,objScript,x,false,false);
			x++;
		}

		obj = Instantiate (line); 
		obj.name = "Line" + 9;
		FakeLine = obj;
		FakeLineScript = obj.GetComponent<BezierCollider2D> ();
		FakeLineR = obj.GetComponent<LineRenderer> ();

		ActiveLine (false);
	}
	
	// Update is called once per frame
	void Update () {
		// Once the player is 75 units past a segment's start, that segment moves to the far end of
		// the track, and index advances round-robin through the pool.
		if (player.transform.position.x - createdObjectScript [index].firstPoint.x  > 75) {
			UpdateLocation(createdObject [index],createdObjectScript [index],index,false,true);
			CreateMesh.instance.UpdateMeshOncebyIndex (index);
			index++;
			if (index >= count) {
				index = 0;
			}
		}
	}

	void UpdateLocation(GameObject obj,BezierCollider2D objScript, int index , bool status, bool trap){
		objScript.firstPoint = new Vector2 (lastPosition, lineHeight);

		if(index == 0){
			index = FirstTenStage;
		}

		// After the first segment, the first handler repeats the gap between the previous
		// segment's second handler and its end point, keeping the join smooth. For example, a
		// previous handler x of 25 and an end of 30 (now lastPosition) put this handler at 35.
		if (numCount != 0) {
			//normal
			randomXHandler = createdObjectScript [index - 1].secondPoint.x - createdObjectScript [index - 1].handlerSecondPoint.x + lastPosition;
		} else {
			//tutorial
			randomXHandler = Random.Range (HandlerMinX, HandlerMinX) + lastPosition;
		}

		objScript.handlerFirstPoint = new Vector2 (randomXHandler, lineHeight);

		if (numCount >= TutorialLineNum) {
			// Negating the inherited height mirrors the previous curve, so a previous second
			// handler at 12 starts this one at -12, and -12 becomes 12; a flat 0.5 is kept.
			if (lastHandlerY != lineHeight) {
				//prevent continuous down line
				lastHandlerY *= -1;
			}
			objScript.handlerFirstPoint = new Vector2 (randomXHandler, lastHandlerY);
		}
			
		//random handlerSecondPoint
		randomXHandler = Random.Range (HandlerMinX, HandlerMaxX) + lastPosition;
		// One roll drives both the height choice and the end-point range further down.
		float chance = Random.Range (0.0f, 1.0f);
		if (numCount < TutorialLineNum) {
			randomXHandler = Random.Range (HandlerMinX, HandlerMinX) + lastPosition;
		}
		if (numCount <= FirstTenStage && numCount >= TutorialLineNum) {
			// Random.Range with equal bounds returns that bound, so segments 2 through 10 place
			// the second handler exactly 10 units past the start.
			randomXHandler = Random.Range (FirstTenStage, FirstTenStage) + lastPosition;
		}

		bool flatLine = false;
		// Flat is chosen only when the roll is below 0.4 or the tutorial is running, the previous
		// slot was not flat (or this is the first segment), and this is not the first
		// post-tutorial segment; otherwise a hill height is picked below.
		if (chance < flatP || numCount < TutorialLineNum) {
			if (numCount == 0 || GroundType [index - 1] != 1) {
				if (numCount != TutorialLineNum) {
					randomHighHeight = lineHeight;
					flatLine = true;
				}
			}
		}
		if (!flatLine) {
			if (chance < hillP) {
				randomHighHeight = Random.Range (HandlerHighMinYHill, HandlerHighMaxYHill);
			} else if (chance <= smallHillP) {
				randomHighHeight = Random.Range (HandlerHighMinY, HandlerHighMaxY);
			}
		}

		if (numCount <= FirstTenStage && numCount >= TutorialLineNum) {
			chance = lineHeight;
			// Integer Random.Range excludes the maximum, so early stages get height 13 or 14;
			// chance 0.5 then selects the hill range for the end point.
			randomHighHeight = Random.Range (13, 15);
		}
		objScript.handlerSecondPoint = new Vector2 (randomXHandler, randomHighHeight);
		lastHandlerY = objScript.handlerSecondPoint.y;
		float lastHandlerx = objScript.handlerFirstPoint.x;
		// Keeps the second handler to the right of the first, 5 to 10 units past it.
		if (lastHandlerx > randomXHandler && numCount >= TutorialLineNum) {
			randomXHandler = lastHandlerx + Random.Range (SecondPointMinX, SecondPointMaxX);
		}


		bool checkDown = false;
		objScript.handlerSecondPoint = new Vector2 (randomXHandler, randomHighHeight);
		// After the tutorial, a segment that starts flat into a raised handler flips downward half
		// the time when the previous slot was flat; checkDown records this.
		if (numCount > TutorialLineNum && objScript.handlerFirstPoint.y == lineHeight && randomHighHeight != lineHeight) {
			randomNum = Random.Range (0, 100);
			if (randomNum < 50 && GroundType[index-1] == 1) { //this line already changed
				objScript.handlerSecondPoint = new Vector2 (randomXHandler, -randomHighHeight);
				checkDown = true;
			}
		}
		lastHandlerY = objScript.handlerSecondPoint.y;
		// Undoes the 0-to-10 mapping before this slot's own entries are written.
		if(index == FirstTenStage){
			index = 0;
		}
		GroundTypeDown [index] = checkDown;

		//determine color line
		if ((objScript.handlerFirstPoint.y == lineHeight && objScript.handlerSecondPoint.y == lineHeight && numCount >= TutorialLineNum)) {
			GroundType [index] = 1;
		} else if (objScript.handlerFirstPoint.y == 0) {
			GroundType [index] = 2;
		} else if (objScript.handlerSecondPoint.y == 0) {
			GroundType [index] = 3;
		} else {
			GroundType [index] = 4;
		}

		//random secondPoint
		if (chance < flatP || numCount < TutorialLineNum) {
			// Each loop picks an end x beyond both handlers, pushing it forward from whichever one
			// it fell behind; checkHill is reset after each segment so the next call loops again.
			do {
				randomLastPoint = Random.Range (SecondPointMinXFlat,  SecondPointMaxXFlat) + lastPosition;
				if (randomLastPoint <= lastHandlerx) {
					randomLastPoint = lastHandlerx + Random.Range (SecondPointMinXFlat, SecondPointMaxXFlat);
				}
				if (randomLastPoint <= objScript.handlerSecondPoint.x + MiniumunAvailX) {
					randomLastPoint = objScript.handlerSecondPoint.x + Random.Range (SecondPointMinXFlat, SecondPointMaxXFlat);
				}
				if (randomLastPoint > lastHandlerx && randomLastPoint > objScript.handlerSecondPoint.x) {
					checkHill = true;
				}
			} while(!checkHill);
		} else if (chance < hillP) {
			do {
				randomLastPoint = Random.Range (SecondPointMinX, SecondPointMaxX) + lastPosition;
				if (randomLastPoint <= lastHandlerx) {
					randomLastPoint = lastHandlerx + Random.Range (SecondPointMinX, SecondPointMaxX);
				}
				if (randomLastPoint <= objScript.handlerSecondPoint.x + MiniumunAvailX) {
					randomLastPoint = objScript.handlerSecondPoint.x + Random.Range (SecondPointMinX, SecondPointMaxX);
				}
				if (randomLastPoint > lastHandlerx && randomLastPoint > objScript.handlerSecondPoint.x) {
					checkHill = true;
				}
			} while(!checkHill);
		} else if (chance <= smallHillP) {
			do {
				randomLastPoint = Random.Range (SecondPointMinX, SecondPointMaxX) + lastPosition;
				if (randomLastPoint <= lastHandlerx) {
					randomLastPoint = lastHandlerx + Random.Range (SecondPointMinX, SecondPointMaxX);
				}
				if (randomLastPoint <= objScript.handlerSecondPoint.x + MiniumunAvailX) {
					randomLastPoint = objScript.handlerSecondPoint.x + Random.Range (SecondPointMinX, SecondPointMaxX);
				}
				if (randomLastPoint > lastHandlerx && randomLastPoint > objScript.handlerSecondPoint.x) {
					checkHill = true;
				}
			} while(!checkHill);
		}
		objScript.secondPoint = new Vector2 (randomLastPoint, lineHeight);



		//tutorial
		if (numCount < TutorialLineNum) {
			objScript.secondPoint = new Vector2 (TutorialX + lastPosition, lineHeight);
			trap = false;
		}


		// Flat segments become straight 15-unit lines with both handlers at the midpoint, so a
		// start of 40 gives an end of 55 and handlers at 47.5.
		if (GroundType [index] == 1) {
			objScript.secondPoint = new Vector2 (lastPosition + Random.Range(groundLineMin, groundLineMax), lineHeight);
			float bezierlocation = ((objScript.secondPoint.x - objScript.firstPoint.x) / 2) + objScript.firstPoint.x;
			objScript.handlerFirstPoint = new Vector2 (bezierlocation, lineHeight);
			objScript.handlerSecondPoint = new Vector2 (bezierlocation, lineHeight);
		}


		int findIndex = index;
		if (findIndex == 0) {
			findIndex = FirstTenStage;
		}
		// Only the first segment after the tutorial gets true as the fourth argument.
		if (numCount == TutorialLineNum) {
			objScript.calculate2DPoints (GroundType [index], status, trap, true, GroundTypeDown [findIndex-1], checkDown);
		} else {
			objScript.calculate2DPoints (GroundType [index], status, trap, false, GroundTypeDown [findIndex-1], checkDown);
		}
		lastPosition = objScript.secondPoint.x;
		checkHill = false;
		if(numCount == 0){
			CharacterMovement.instance.calculateMaxMinHeight ();
		}
		numCount++;

	}

	/// <summary>
	/// Rebuilds every slot in order from 10 units ahead of the character and replays the tutorial,
	/// since numCount restarts at 0. It then lays the straight fake line over the 10 units before
	/// slot 0.
	/// </summary>
	public void ResetPosition(){
		numCount = 0;
		lastPosition = CharacterMovement.instance.gameObject.transform.position.x + 10;
		index = 0;

		x = 0;

		while (x < count) {
			GroundType [x] = 4;
			GroundTypeDown [x] = false;
			UpdateLocation(createdObject [x],createdObjectScript [x],x,false,true);
			x++;
		}
		FakeLineScript.firstPoint = new Vector2 (createdObjectScript [0].firstPoint.x - 10, lineHeight);
		FakeLineScript.secondPoint = new Vector2 (createdObjectScript [0].firstPoint.x, lineHeight);
		FakeLineScript.handlerFirstPoint = new Vector2 (createdObjectScript [0].firstPoint.x - 7.5f, lineHeight);
		FakeLineScript.handlerSecondPoint = new Vector2 (createdObjectScript [0].firstPoint.x - 2.5f, lineHeight);
		FakeLineScript.calculate2DPoints (4, true, false, false, false, false);
	}

	/// <summary>
	/// Expects LineGround to hold count + 1 renderers, the last belonging to FakeLine; enabling
	/// fades T1 to half alpha, while disabling hides both T1 and T2.
	/// </summary>
	public void ActiveLine(bool status){
		x = 0;
		while (x < count) {
			createdObjectScript [x].setLineEndable(status);
			LineR [x].enabled = status;
			LineGround [x].enabled = status;
			LineR [x].transform.GetChild (1).gameObject.SetActive (false);
			x++;
		}

		FakeLineR.enabled = status;
		LineGround [count].enabled = status;
		if (status == true) {
			T1S.color = new Color (1, 1, 1, 0.5f);
		} else {
			T2.SetActive (status);
			T1.SetActive (status);
		}
	}
}
