// Stand-in for the Unity engine's assets and Resources: Sprite, Texture/Texture2D (LoadImage keeps the bytes and
// reads the size from a PNG/JPEG header), AudioClip, Material, Shader, Font, TextAsset, ScriptableObject, and
// Resources.Load that supplies a blank asset named by the path. Plain stand-in, not the engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, BGRA32 = 14 }
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }
	public enum SpriteMeshType { FullRect, Tight }

	public partial class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }
		public int anisoLevel { get; set; }
	}

	public sealed partial class Texture2D : Texture
	{
		/// <summary>The encoded image bytes given to LoadImage (kept as is).</summary>
		public byte[] ImageBytes { get; private set; }
		public TextureFormat format { get; private set; } = TextureFormat.RGBA32;
		Texture2D() : this(2, 2) { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { this.format = format; }

		public bool LoadImage(byte[] data) { return LoadImage(data, false); }
		public bool LoadImage(byte[] data, bool markNonReadable)
		{
			if (data == null || data.Length < 24) return false;
			if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				width = BE(data, 16); height = BE(data, 20);
			}
			else if (data[0] == 0xFF && data[1] == 0xD8)
			{
				int i = 2;
				while (i + 9 < data.Length && data[i] == 0xFF)
				{
					byte m = data[i + 1];
					int len = (data[i + 2] << 8) | data[i + 3];
					if (m >= 0xC0 && m <= 0xC3) { height = (data[i + 5] << 8) | data[i + 6]; width = (data[i + 7] << 8) | data[i + 8]; break; }
					i += 2 + len;
				}
			}
			else return false;
			ImageBytes = data;
			return true;
		}
		static int BE(byte[] d, int o) { return (d[o] << 24) | (d[o + 1] << 16) | (d[o + 2] << 8) | d[o + 3]; }
		public byte[] EncodeToPNG() { return ImageBytes; }
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public void SetPixel(int x, int y, Color c) { }
		public Color GetPixel(int x, int y) { return Color.white; }
		public bool Resize(int w, int h) { width = w; height = h; return true; }
	}

	public sealed partial class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Rect textureRect { get { return rect; } }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100f;
		public Vector4 border { get; private set; }
		public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0)); } }

		Sprite() { texture = new Texture2D(2, 2); rect = new Rect(0, 0, 2, 2); }
		internal static Sprite Blank(string name) { return new Sprite { name = name }; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture?.name ?? "" };
		}
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType)
		{
			return Create(texture, rect, pivot, pixelsPerUnit);
		}
	}

	[Serializable]
	public partial struct Bounds
	{
		public Vector3 center, size;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
		public Vector3 extents { get { return size * 0.5f; } }
	}

	public sealed partial class AudioClip : Object
	{
		public float length { get; set; }
		public int samples { get; set; }
		public int channels { get; set; } = 1;
		public int frequency { get; set; } = 44100;
	}

	public partial class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}
	public partial class Material : Object
	{
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source?.shader; color = source?.color ?? Color.white; }
		Material() { }
		public Shader shader { get; set; }
		public Color color { get; set; } = Color.white;
	}
	public partial class Font : Object { }
	public partial class TextAsset : Object
	{
		public TextAsset() { }
		public TextAsset(string text) { this.text = text; }
		public string text { get; set; } = "";
		public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text); } }
	}
	public partial class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		public static ScriptableObject CreateInstance(Type t) { return (ScriptableObject)Activator.CreateInstance(t, true); }
	}

	public partial class ResourceRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	public static partial class Resources
	{
		static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		/// <summary>A blank asset named by the path (the same one for the same path): a sprite, a texture, a clip,
		/// or an inactive-template GameObject (a prefab that Instantiate copies).</summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null) return null;
			Type t = systemTypeInstance == typeof(Object) ? typeof(GameObject) : systemTypeInstance;
			if (loaded.TryGetValue((path, t), out Object o) && !Object.IsNull(o)) return o;
			if (t == typeof(GameObject)) o = new GameObject(path, true, true);
			else if (typeof(Component).IsAssignableFrom(t))
			{
				var g = (GameObject)Load(path, typeof(GameObject));
				o = g.GetComponent(t);
			}
			else if (t == typeof(Sprite)) o = Sprite.Blank(path);
			else if (t == typeof(Texture) || t == typeof(Texture2D)) o = new Texture2D(2, 2) { name = path };
			else if (!t.IsAbstract)
			{
				try { o = (Object)Activator.CreateInstance(t, true); o.name = path; }
				catch (MissingMethodException) { return null; }
			}
			else return null;
			loaded[(path, t)] = o;
			return o;
		}
		public static T[] LoadAll<T>(string path) where T : Object { return new T[0]; }
		public static ResourceRequest LoadAsync<T>(string path) where T : Object
		{
			var r = new ResourceRequest { asset = Load<T>(path) };
			r.Complete();
			return r;
		}
		public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Complete(); return op; }
		public static void UnloadAsset(Object assetToUnload) { }
		internal static void Clear()
		{
			foreach (Object o in loaded.Values) if (o is GameObject g) g.DestroyNow();
			loaded.Clear();
		}
	}
}
