// Stand-in for the Unity engine's assets and Resources: Sprite, Texture/Texture2D (LoadImage keeps the bytes and
// reads the size from the PNG/JPEG header), AudioClip, and Resources.Load that supplies a blank asset named by the
// path. Plain stand-in, not the engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextureFormat { ARGB32 = 5 }
	public enum FilterMode { Point, Bilinear }

	public partial class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
	}

	public sealed partial class Texture2D : Texture
	{
		/// <summary>The encoded image bytes given to LoadImage (kept as they are).</summary>
		public byte[] ImageBytes { get; private set; }
		Texture2D() : this(2, 2) { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24) return false;
			if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				width = BE(data, 16); height = BE(data, 20);
			}
			else if (data[0] == 0xFF && data[1] == 0xD8)
			{
				for (int i = 2; i + 9 < data.Length && data[i] == 0xFF; i += 2 + ((data[i + 2] << 8) | data[i + 3]))
					if (data[i + 1] >= 0xC0 && data[i + 1] <= 0xC3) { height = (data[i + 5] << 8) | data[i + 6]; width = (data[i + 7] << 8) | data[i + 8]; break; }
			}
			else return false;
			ImageBytes = data;
			return true;
		}
		static int BE(byte[] d, int o) { return (d[o] << 24) | (d[o + 1] << 16) | (d[o + 2] << 8) | d[o + 3]; }
	}

	public sealed partial class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }

		Sprite() { texture = new Texture2D(2, 2); rect = new Rect(0, 0, 2, 2); }
		internal static Sprite Blank(string name) { return new Sprite { name = name }; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture?.name ?? "" };
		}
	}

	public sealed partial class AudioClip : Object { }

	public static partial class Resources
	{
		static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		/// <summary>A blank asset named by the path (the same one for the same path and type): a sprite, a
		/// texture, a clip, or a GameObject template outside the scene (a prefab that Instantiate copies).</summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null) return null;
			Type t = systemTypeInstance == typeof(Object) ? typeof(GameObject) : systemTypeInstance;
			if (loaded.TryGetValue((path, t), out Object o) && !Object.IsNull(o)) return o;
			if (t == typeof(GameObject)) o = new GameObject(path, true, true);
			else if (typeof(Component).IsAssignableFrom(t)) o = ((GameObject)Load(path, typeof(GameObject))).GetComponent(t);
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
		public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Complete(); return op; }
		internal static void Clear()
		{
			foreach (Object o in loaded.Values) if (o is GameObject g) g.DestroyNow();
			loaded.Clear();
		}
	}
}
