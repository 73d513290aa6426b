// Stand-in for the Unity engine (UnityEngine): renderers, meshes, materials, textures, sprites, CanvasGroup. Plain holders, no drawing.
using System;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
	}

	public class LineRenderer : Renderer
	{
		/// <summary>Host readback: the line's points (Unity starts a line with two).</summary>
		public Vector3[] positions = new Vector3[2];
		public void SetVertexCount(int count)
		{
			var p = new Vector3[Math.Max(0, count)];
			Array.Copy(positions, p, Math.Min(p.Length, positions.Length));
			positions = p;
		}
		/// <summary>An index outside the line is ignored (Unity logs an error).</summary>
		public void SetPosition(int index, Vector3 position)
		{
			if (index >= 0 && index < positions.Length) positions[index] = position;
		}
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class MeshFilter : Component { public Mesh mesh; public Mesh sharedMesh => mesh; }

	public class Mesh : Object
	{
		Vector3[] v = new Vector3[0];
		/// <summary>Set copies the array, as in Unity (CreateMesh hands every mesh the same one).</summary>
		public Vector3[] vertices { get => v; set => v = (Vector3[])value.Clone(); }
		public Vector3[] normals = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];
		public void Clear() { vertices = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; triangles = new int[0]; }
		public void RecalculateBounds() { } // nothing reads bounds here
		public void Optimize() { }          // reorders for the GPU in Unity: nothing to do
	}

	public class Shader : Object
	{
		public static Shader Find(string name) => new Shader { name = name };
	}

	public class Material : Object
	{
		public Shader shader;
		public Texture mainTexture;
		public Material(Shader shader = null) { this.shader = shader; }
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public enum TextureFormat { ARGB32 }

	public class Texture2D : Texture
	{
		readonly Color[] pixels;
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width; this.height = height; pixels = new Color[width * height];
		}
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && x < width && y >= 0 && y < height) pixels[y * width + x] = c; }
		/// <summary>Coordinates outside the texture are clamped to its edge.</summary>
		public Color GetPixel(int x, int y) => pixels[Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)];
		public void Apply() { } // SetPixel already keeps the pixels; there is no GPU copy to update
	}

	public class Sprite : Object
	{
		public Texture2D texture;
		public Rect rect;
		public Vector2 pivot;
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, pivot = pivot };
	}

	public class TextMesh : Component { public string text = ""; }

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool interactable = true, blocksRaycasts = true;
	}
}
