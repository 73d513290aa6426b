// Stand-in for the Unity engine (UnityEngine.UI): Text and Image. Plain holders, no drawing.
namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
		public RectTransform rectTransform => GetComponent<RectTransform>();
	}

	public class Text : Graphic { public string text = ""; }

	public class Image : Graphic
	{
		public Sprite sprite;
		public void SetNativeSize() { } // sizes the rect to the sprite in Unity: nothing is laid out here
	}
}
