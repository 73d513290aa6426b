/*
 * Samples a cubic Bézier curve, built from two end points and two handles, into a list of points
 * and draws it on the object's LineRenderer, shifted by the transform position. Each point is also
 * handed to CreateMesh, and for non-fake curves to CharacterMovement's path. The code then finds
 * the lowest and highest stretches of the curve, within CharacterMovement's tolerance, and draws
 * them on two child line renderers. It shows a child marker only for the special type and returns
 * the sampled points. Children 0 to 3 must hold the renderers and the marker that this code
 * fetches by index.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class BezierCollider2D : MonoBehaviour {
    
    public Vector2 firstPoint;
    public Vector2 secondPoint;
    public Vector2 handlerFirstPoint;
    public Vector2 handlerSecondPoint;
	public GameObject obs;
	/// <summary>
	/// Number of segments: calculate2DPoints yields pointsQuantity + 1 points, with firstPoint at
	/// index 0 and secondPoint last.
	/// </summary>
	public int pointsQuantity ;

	private LineRenderer rend;
	/// <summary>
	/// Scratch values for CalculateBezierPoint; they are fields, so every call overwrites them.
	/// </summary>
	private float u;
	private float tt;
	private float uu;
	private float uuu;
	private float ttt;
	private Vector3 p;
	private const int poss =20;

	private List<Vector2> points;
	private int i;
	private float lowPoint;
	private float highPoint;
	private List<Vector2> HP;
	private List<Vector2> LP;
	private float ValueToChange;
	private float ValueChanged;
	private int count;
	LineRenderer render;
	private float highPointx;
	private GameObject GroundSpecialLine;
	private Transform GT;

	private LineRenderer FrontLine;
	private LineRenderer EndLine;

	private bool Run = true;


    /// <summary>
    /// Evaluates the Bernstein form (1−t)³·p0 + 3(1−t)²t·h0 + 3(1−t)t²·h1 + t³·p1. For example, t =
    /// 0.5 gives the weights 0.125, 0.375, 0.375 and 0.125, which sum to 1.
    /// </summary>
    Vector3 CalculateBezierPoint(float t, Vector3 p0, Vector3 handlerP0, Vector3 handlerP1, Vector3 p1)
    {
        u = 1f - t;
        tt = t * t;
        uu = u * u;
        uuu = uu * u;
        ttt = tt * t;
        
        
        p = uuu * p0;
        p += 3f * uu * t * handlerP0;
        p += 3f * u * tt * handlerP1;
        p += ttt * p1;
        
        return p;
    }

	/// <summary>
	/// Type 1 selects the special material, skips the low and high search and shows the marker.
	/// Fake sends the points to mesh line index + 1 and adds no path. First sets specialX. Down and
	/// nowDown replace the low or high stretch with three end points.
	/// </summary>
	public Vector2[] calculate2DPoints(int type,bool fake,bool Tstatus,bool first,bool Down,bool nowDown)
    {
		if (rend == null) {
			rend = gameObject.GetComponent<LineRenderer> ();
		}
		if (type == 1) {
			rend.material = GenerationLine.instance.specialLine;
		} else {
			rend.material = GenerationLine.instance.normalLine;
		}
		 if (FrontLine == null) {
		 	// Children 2 and 3 draw the low (LP) and high (HP) stretches; both are cached on first
		 	// use.
		 	FrontLine = transform.GetChild (2).gameObject.GetComponent<LineRenderer> ();
		 }
		 if (EndLine == null) {
		 	EndLine = transform.GetChild (3).gameObject.GetComponent<LineRenderer> ();
		 }
			rend.enabled = true;
			points = new List<Vector2> ();
			points.Add(firstPoint);
			if(Run){
				// Adds transform.position, so each renderer vertex is the curve point shifted by
				// the object's position, while the points list keeps unshifted values.
				rend.SetPosition(0, new Vector3(points[points.Count-1].x + transform.position.x,points[points.Count-1].y + transform.position.y,0));
				rend.SetVertexCount(pointsQuantity + 1);
			}
			// Interior samples use t = i / pointsQuantity; for example, pointsQuantity 4 gives t =
			// 0.25, 0.5 and 0.75. The end points are added directly and not evaluated.
			for (i = 1; i < pointsQuantity; i++) {
			
				points.Add(CalculateBezierPoint(1f / pointsQuantity * i, 
									firstPoint,
									handlerFirstPoint,
									handlerSecondPoint,
									secondPoint));
				if(Run){
					rend.SetPosition(i, new Vector3(points[points.Count-1].x + transform.position.x,points[points.Count-1].y + transform.position.y,0));
				}
				
			}
		points.Add (secondPoint);
		if (Run) {
			rend.SetPosition(pointsQuantity, new Vector3(points[points.Count-1].x + transform.position.x,points[points.Count-1].y + transform.position.y,0));
			lowPoint = points [0].y;
			highPoint = points [0].y;
			HP = new List<Vector2> ();
			LP = new List<Vector2> ();
			ValueToChange = 0;
			ValueChanged = 0.01f;
			for(i = 0; i<=pointsQuantity; i++){
				
					if (i % 15 == 0) {
						ValueChanged *= -1;
					}
					
					
					
					if (!fake) {
						CreateMesh.instance.UpdateLine ((int)(char.GetNumericValue (gameObject.name [gameObject.name.Length - 1])), i, points [i]);
						// The path point sits 0.1 to the left of and 1.5 above the curve point.
						CharacterMovement.instance.AddPath (new Vector3 (points [i].x - 0.1f, points [i].y + 1.5f, 0));
					} else {
						CreateMesh.instance.UpdateLine ((int)(char.GetNumericValue (gameObject.name [gameObject.name.Length - 1])) + 1, i, points [i]);
					}
			
					
					ValueToChange += ValueChanged;
					
					if (points [i].y < lowPoint) {
						lowPoint = points [i].y;
					}
					// The comparison is strict, so highPointx keeps the x of the first point that
					// reaches the maximum height.
					if (points [i].y > highPoint) {
						highPoint = points [i].y;
						highPointx = points [i].x;
					}
				
			}
			
			if (first) {
				CharacterMovement.instance.specialX = highPointx - 1;
			}
			bool G = false;
			bool HA = false;
			int Gcount = 0;
			int HAcount = 0;
			count = 0;
			if (type != 1) {
				// Collects the first contiguous run of points within maxAvailableWrong of the
				// lowest y. Points before the run are skipped, and the scan stops at the first
				// point above the band once the run has begun.
				do {
					if (points [count].y <= lowPoint + CharacterMovement.instance.maxAvailableWrong) {
						LP.Add (points [count]);
						G = true;
					} else {
						
						if (G) {
							break;
						}
					}
					count++;
				} while (count <= pointsQuantity);
				// HP starts at index 2 and takes every point within the band of the highest y, not
				// only a contiguous run; this needs pointsQuantity ≥ 2.
				count = 2;
				do {
					if (points [count].y >= highPoint - CharacterMovement.instance.maxAvailableWrong) {
						HP.Add (points [count]);
					}
					count++;
				} while (count <= pointsQuantity);
			} else {
				// For type 1 this loop only advances count, so LP and HP stay empty.
				do {
					count++;
				} while (count <= pointsQuantity);
			}
			
			// These overrides read three points from either end, so they need at least three
			// points; LP receives the last three in reverse order.
			if (nowDown) {
				HP.Clear ();
				HP.Add (points [0]);
				HP.Add (points [1]);
				HP.Add (points [2]);
				
			}
			if (Down) {
				LP.Clear ();
				LP.Add (points [points.Count - 1]);
				LP.Add (points [points.Count - 2]);
				LP.Add (points [points.Count - 3]);
				
			}
			if(GenerationLine.instance.numCount == 4){
					HP.Clear ();
			}
			// The stretches are drawn only while numCount is 2, 3 or 4. Their z of -1 is not
			// shifted by transform.position, unlike the main line.
			if (LP.Count > 0 && GenerationLine.instance.numCount < 5 && GenerationLine.instance.numCount > 1) {
				FrontLine.enabled = true;
				FrontLine.SetVertexCount (LP.Count);
				for(int check = 0; check < LP.Count; check ++){
					FrontLine.SetPosition (check, new Vector3 (LP [check].x, LP [check].y,-1));
				}
			} else {
				FrontLine.SetVertexCount(LP.Count);
				FrontLine.enabled = false;	
			}
			
			
			if (HP.Count > 0 && GenerationLine.instance.numCount < 5 && GenerationLine.instance.numCount > 1) {
				EndLine.enabled = true;
				EndLine.SetVertexCount (HP.Count);
				for(int check = 0; check < HP.Count; check ++){
					EndLine.SetPosition (check, new Vector3 (HP [check].x, HP [check].y,-1));
				}
			} else {
				EndLine.SetVertexCount (HP.Count);
				EndLine.enabled = false;
			}
			
			// Child 0 gets a new material that uses the "Diffuse" shader on first use; its vertex
			// count then follows LP.Count.
			if (render == null) {
				render = transform.GetChild (0).gameObject.GetComponent<LineRenderer> ();
				render.material = new Material(Shader.Find("Diffuse"));
			}
			
			render.SetVertexCount (LP.Count);

			if (GroundSpecialLine == null) {
				GroundSpecialLine = transform.GetChild (1).gameObject;
				GT = GroundSpecialLine.transform;
			}
			if (type == 1) {

				// Moves the marker to the curve's first x and keeps its y and z.
				GT.position = new Vector3 (points [0].x, GT.position.y, GT.position.z);
				GroundSpecialLine.SetActive (true);
			} else {
				GroundSpecialLine.SetActive (false);
			}
		}
        return points.ToArray();
    }
	/// <summary>
	/// The three renderers are cached only inside calculate2DPoints, so this needs at least one
	/// earlier call of calculate2DPoints.
	/// </summary>
	public void setLineEndable(bool status){
		render.enabled = status;
		FrontLine.enabled = status;
		EndLine.enabled = status;
	}
}
