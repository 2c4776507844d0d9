// Stand-in for the Unity engine: rendering components and art as plain data (nothing is drawn;
// the host's `screen` command prints the texts). Missing art is a blank placeholder.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		internal static Camera s_made, s_cached;
		public float orthographicSize = 5f;
		public bool orthographic = true;
		public Rect rect = new Rect(0, 0, 1, 1);
		public Color backgroundColor = Color.black;
		public float depth;

		/// <summary>The scene's camera tagged MainCamera (or any active one); else one the stand-in makes.</summary>
		public static Camera main
		{
			get
			{
				Camera k = s_cached;
				if (k != null && k.enabled && k.gameObject.activeInHierarchy && k.gameObject.tag == "MainCamera") return k;
				Camera any = null;
				foreach (GameObject go in Engine.Ordered())
				{
					if (!go.activeInHierarchy) continue;
					Camera c = go.FindComp(typeof(Camera)) as Camera;
					if (c == null || !c.enabled) continue;
					if (go.tag == "MainCamera") return s_cached = c;
					if (any == null) any = c;
				}
				if (any != null) return any;
				if (s_made == null)
				{
					GameObject go = new GameObject("Main Camera");
					go.tag = "MainCamera";
					go.transform.position = new Vector3(0, 0, -10);
					s_made = go.AddComponent<Camera>();
				}
				return s_made;
			}
		}
		float Unit { get { return orthographicSize * 2f / Screen.height; } }
		/// <summary>
		/// Maps as if the camera were orthographic and centred on its position, ignoring
		/// orthographic, rect and rotation, and passes depth straight through; Unity applies the
		/// camera's full projection.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * Unit, c.y + (p.y - Screen.height / 2f) * Unit, c.z + p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) / Unit + Screen.width / 2f, (p.y - c.y) / Unit + Screen.height / 2f, p.z - c.z);
		}
		/// <summary>
		/// The ray always points along world forward from the mapped point, which matches Unity
		/// only for an unrotated orthographic camera.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(p), Vector3.forward); }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public string sortingLayerName = "Default";
		public int sortingOrder;
		public int sortingLayerID;
		[NonSerialized] Material m_material;
		public Material material { get { if (m_material == null) m_material = new Material(); return m_material; } set { m_material = value; } }
		/// <summary>
		/// Gives the same object as material; in Unity, reading material makes a per-renderer copy
		/// of the shared one.
		/// </summary>
		public Material sharedMaterial { get { return material; } set { material = value; } }
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		public virtual Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public bool flipX, flipY;
		public override Bounds bounds
		{
			get
			{
				Vector3 s = sprite == null ? Vector3.zero : sprite.bounds.size;
				return new Bounds(transform.position, Vector3.Scale(s, transform.lossyScale));
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		public Vector3[] positions = new Vector3[2];
		public void SetPosition(int index, Vector3 position)
		{
			if (index >= positions.Length) Array.Resize(ref positions, index + 1);
			positions[index] = position;
		}
		public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
		public void SetWidth(float start, float end) { }
		public void SetColors(Color start, Color end) { }
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum TextAlignment { Left, Center, Right }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
		public TextAnchor anchor;
		public TextAlignment alignment;
		public int fontSize;
		public float characterSize = 1f;
		public Font font;
		public FontStyle fontStyle;
	}

	public class Font : Object { }

	public class Material : Object
	{
		public Texture mainTexture;
		public Color color = Color.white;
		public Material() { }
		public Material(Material source) { mainTexture = source.mainTexture; color = source.color; }
	}

	public class Texture : Object
	{
		internal int m_width, m_height;
		public int width { get { return m_width; } set { m_width = value; } }
		public int height { get { return m_height; } set { m_height = value; } }
	}

	/// <summary>Keeps real pixels so Get/SetPixels work; no image decoding or encoding.</summary>
	public class Texture2D : Texture
	{
		Color[] m_pixels;
		public Texture2D(int width, int height) { m_width = width; m_height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
		Color[] Pixels { get { if (m_pixels == null || m_pixels.Length != m_width * m_height) { m_pixels = new Color[m_width * m_height]; for (int i = 0; i < m_pixels.Length; i++) m_pixels[i] = Color.white; } return m_pixels; } }
		public Color[] GetPixels() { return (Color[])Pixels.Clone(); }
		public Color[] GetPixels(int x, int y, int w, int h)
		{
			Color[] r = new Color[w * h];
			for (int j = 0; j < h; j++) for (int i = 0; i < w; i++) r[j * w + i] = GetPixel(x + i, y + j);
			return r;
		}
		public Color GetPixel(int x, int y)
		{
			x = Math.Max(0, Math.Min(m_width - 1, x)); y = Math.Max(0, Math.Min(m_height - 1, y));
			return m_width == 0 || m_height == 0 ? Color.clear : Pixels[y * m_width + x];
		}
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < m_width && y < m_height) Pixels[y * m_width + x] = c; }
		public void SetPixels(Color[] colors) { Array.Copy(colors, Pixels, Math.Min(colors.Length, Pixels.Length)); }
		public void SetPixels(int x, int y, int w, int h, Color[] colors)
		{
			for (int j = 0; j < h; j++) for (int i = 0; i < w; i++) SetPixel(x + i, y + j, colors[j * w + i]);
		}
		public void Apply() { }
		/// <summary>
		/// Nothing is decoded and the size stays as it was; Unity reads the image and resizes the
		/// texture to fit it.
		/// </summary>
		public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
		/// <summary>
		/// Gives the same four bytes whatever the pixels, not an encoded image as Unity does.
		/// </summary>
		public byte[] EncodeToPNG() { return new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }; }
		internal override Object CloneAsset()
		{
			Texture2D t = (Texture2D)base.CloneAsset();
			if (m_pixels != null) t.m_pixels = (Color[])m_pixels.Clone();
			return t;
		}
	}
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Sprite : Object
	{
		internal Texture2D m_texture;
		internal Rect m_rect;
		internal float m_ppu = 100f;
		public Texture2D texture { get { return m_texture; } }
		public Rect rect { get { return m_rect; } }
		public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(m_rect.width / m_ppu, m_rect.height / m_ppu, 0)); } }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			Sprite s = new Sprite();
			s.m_texture = texture; s.m_rect = rect; s.m_ppu = pixelsPerUnit;
			return s;
		}
		internal static Sprite Blank() { return Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f)); }
	}

	public class ParticleSystem : Component
	{
		public struct Particle { public Vector3 position; public Vector3 velocity; public float lifetime; public Color32 color; }
		[NonSerialized] bool m_playing;
		public bool playOnAwake = true;
		public bool loop;
		/// <summary>
		/// Always zero, and Emit does nothing below, so no particle ever exists; Unity's system
		/// spawns them.
		/// </summary>
		public int particleCount { get { return 0; } }
		public bool isPlaying { get { return m_playing; } }
		public bool isStopped { get { return !m_playing; } }
		public int GetParticles(Particle[] particles) { return 0; }
		public void SetParticles(Particle[] particles, int size) { }
		public void Play() { m_playing = true; }
		public void Stop() { m_playing = false; }
		public void Clear() { }
		public void Emit(int count) { }
	}

	public struct Color32
	{
		public byte r, g, b, a;
		public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public class ParticleEmitter : Component
	{
		public bool emit;
		public int particleCount { get { return 0; } }
		public void Emit() { }
		public void Emit(int count) { }
		public void ClearParticles() { }
	}
}
