/*
 * Picks one of three background themes at random and applies it to every front and back tk2d
 * sprite, to the top and bottom sprite renderers and to the ground material.
 */
using UnityEngine;

public class RandomBackground : MonoBehaviour {

    public static RandomBackground instance;
    public tk2dSprite[] Fronts;
    public tk2dSprite[] Back;
    public SpriteRenderer up;
    public SpriteRenderer down;
    public string[] front;
    public string[] back;

    public Texture[] ground;
    public Sprite[] upT;
    public Sprite[] downT;
    
    public Material Ground;
    int x;
    private const int countOfType = 3;

    void Awake()
    {
        instance = this;
    }
	// Use this for initialization
	void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void RandomBg()
    {
        // The integer Random.Range excludes its maximum, so selectedType is 0, 1 or 2. The theme
        // arrays therefore need three entries each, and Back needs at least as many as Fronts.
        int selectedType = Random.Range(0, countOfType);
        for (x = 0; x < Fronts.Length; x++)
        {
            Fronts[x].SetSprite(front[selectedType]);
            Back[x].SetSprite(back[selectedType]);
        }

        up.sprite = upT[selectedType];
        down.sprite = downT[selectedType];

        // Assigning mainTexture changes the shared material, so every renderer using Ground
        // switches texture.
        Ground.mainTexture = ground[selectedType];
    }
}
