/*
 * Draws a filled profile line into a 1000×500 texture and shows it as a sprite on MaskPanel. Other
 * code writes points through UpdateLine, and a coroutine started in Start redraws everything once
 * per second. Awake must run first so that Line already holds ten lists of 31 points.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class DynamicTexture : MonoBehaviour
{

    private const int textureSizeX = 1000;
    private const int textureSizeY = 500;

    public static DynamicTexture instance;
    public Texture2D dTexture;
    public Sprite dSprite;
    public Image MaskPanel;
    /// <summary>
    /// Each point's x times 10 is a texture column, and its y times 10 is a height above row 250.
    /// </summary>
    public List< List<Vector2>> Line = new List<List<Vector2>>();

    void Awake()
    {
        instance = this;

        for (int i = 0; i < 10; i++)
        {
            Line.Add(new List<Vector2>());
            for (int j = 0; j < 3*10+1; j++)
            {
                Line[i].Add(new Vector2(0, 0));
            }
        }
    }

    // Use this for initialization
    private void Start()
    { 
        dTexture = new Texture2D(textureSizeX, textureSizeY,TextureFormat.ARGB32,false);

        StartCoroutine(startUpdate());
    }
    IEnumerator startUpdate()
    {
        while(true)
        {
            UpdateTexture(0);
            yield return new WaitForSeconds(1f);
        }
    }

 

    void Update()
    {
    }

    public void UpdateLine(int index,int oIndex, Vector2 path )
    {
        path = new Vector2(Round2dp(path.x), Round2dp(path.y));
        Line[index][oIndex] = path;
    }

    public float Round2dp(float num)
    {
       return Mathf.Round(num * 100f) / 100f;
    }
 
    Vector2 LerpVector2(Vector2 start, Vector2 end, float percent)
    {
        return (start + percent * (end - start));
    }


    public void UpdateTexture(int set)
    {
        float colSum=0,gSum=0;

        int pixelNum = 1;

        int col = 0,row = 0;
        int gcol = 0 ,grow = 1;

        for (int i = 0;i < textureSizeX && gcol < Line.Count;i++)
        {
            // Scaling by 10 turns x into columns. For example, with current x 0 and next x 0.5,
            // the span is 5 columns, so the lerp fraction steps through 0.2, 0.4 and so on as
            // pixelNum grows.
            colSum  = Round2dp(Line[col][row].x) *10;
            gSum = Round2dp(Line[gcol][grow].x) * 10;

            Vector2 cDec = LerpVector2(Line[col][row], Line[gcol][grow], 1/(gSum-colSum)*pixelNum);
 
            for(int j=0;j<textureSizeY;j++)
            {
                // Row 250 is y = 0. A y of 2 fills white up to row 270 and leaves the rows above
                // clear.
                if (j - 250 <= cDec.y * 10)
                    dTexture.SetPixel(i,j,Color.white);
                else
                    dTexture.SetPixel(i, j, Color.clear);

            }

            pixelNum++;

                // Once the column passes the next point, the walk moves on to the next segment. At
                // row 30, the pair spans the last point of one list and the first point of the
                // next.
                if (i+set*textureSizeX > Line[gcol][grow].x*10)
                {
                    if (row >= 30)
                    {
                        col++;
                        row = -1;
                    }

                    pixelNum = 1;
                    row++;
                    grow = row + 1;
                    gcol = col;
                    if (row >= 30)
                    {
                        gcol++;
                        grow = 0;
                    }

                }
            }
       
        dTexture.Apply();

        // The sprite wraps dTexture, so it is built once and still shows later Apply calls.
        if (dSprite == null)
            dSprite = Sprite.Create(dTexture, new Rect(0f,0f,dTexture.width,dTexture.height), new Vector2(0.5f, 0.5f));
        MaskPanel.sprite = dSprite;
    }
 

}
