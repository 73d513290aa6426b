// Stand-in for 2D Toolkit (tk2d): tk2dSprite keeps the name of the sprite it shows; no drawing.
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
	/// <summary>Host-readable: the sprite last set.</summary>
	public string spriteName;

	public void SetSprite(string name) { spriteName = name; }
}
