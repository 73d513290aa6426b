/*
 * Tracks spawned obstacle objects so they can all be removed at once: AddObs appends, and ClearObs
 * destroys each one and empties the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrapController : MonoBehaviour {

    public static TrapController instance;
    public List<GameObject> obs = new List<GameObject>();
    int i;
    // Use this for initialization
    void Awake()
    {
        instance = this;
    }
    void Start()
    {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void AddObs(GameObject obj)
    {
        obs.Add(obj);
    }

    public void ClearObs()
    {
        // Destroy takes effect at the end of the frame, so the objects still exist for the rest of
        // this frame even though the list is already empty.
        for (i = 0; i < obs.Count; i++)
            Destroy(obs[i]);
        obs.Clear();
    }

}
