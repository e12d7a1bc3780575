// Stand-in for the Unity engine's Color and ColorUtility (HTML colour parsing). Plain stand-in, not the engine.
using System;
using System.Globalization;

namespace UnityEngine
{
	[Serializable]
	public partial struct Color : IEquatable<Color>
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color red { get { return new Color(1, 0, 0, 1); } }
		public static Color green { get { return new Color(0, 1, 0, 1); } }
		public static Color white { get { return new Color(1, 1, 1, 1); } }
		public static Color black { get { return new Color(0, 0, 0, 1); } }
		/// <summary>
		/// Compares each channel within 1e-4, unlike Unity's Color.Equals, which compares the
		/// channels exactly.
		/// </summary>
		public bool Equals(Color o) { return Math.Abs(r - o.r) < 1e-4f && Math.Abs(g - o.g) < 1e-4f && Math.Abs(b - o.b) < 1e-4f && Math.Abs(a - o.a) < 1e-4f; }
		public override bool Equals(object o) { return o is Color c && Equals(c); }
		public override int GetHashCode() { return HashCode.Combine(r, g, b, a); }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
	}

	public static partial class ColorUtility
	{
		/// <summary>Parses #RGB, #RGBA, #RRGGBB, #RRGGBBAA and a few colour names, as Unity does.</summary>
		public static bool TryParseHtmlString(string htmlString, out Color color)
		{
			color = new Color(0, 0, 0, 1);
			if (string.IsNullOrEmpty(htmlString)) return false;
			string s = htmlString.Trim();
			// Only the names below are known here; any other name gives false, while Unity also
			// accepts more names such as lime, navy and teal.
			if (!s.StartsWith("#"))
			{
				switch (s.ToLowerInvariant())
				{
					case "red": s = "#FF0000"; break;
					case "green": s = "#008000"; break;
					case "blue": s = "#0000FF"; break;
					case "white": s = "#FFFFFF"; break;
					case "black": s = "#000000"; break;
					case "yellow": s = "#FFFF00"; break;
					case "cyan": s = "#00FFFF"; break;
					case "magenta": s = "#FF00FF"; break;
					case "grey": case "gray": s = "#808080"; break;
					case "orange": s = "#FFA500"; break;
					case "purple": s = "#800080"; break;
					default: return false;
				}
			}
			s = s.Substring(1);
			if (s.Length == 3 || s.Length == 4)
			{
				string e = "";
				foreach (char c in s) e += new string(c, 2);
				s = e;
			}
			if ((s.Length != 6 && s.Length != 8) || !uint.TryParse(s, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint v)) return false;
			if (s.Length == 6) v = (v << 8) | 0xFF;
			color = new Color((v >> 24) / 255f, ((v >> 16) & 0xFF) / 255f, ((v >> 8) & 0xFF) / 255f, (v & 0xFF) / 255f);
			return true;
		}
	}
}
