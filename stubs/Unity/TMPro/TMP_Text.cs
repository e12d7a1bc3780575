// Stand-in for TextMesh Pro's TMP_Text and TextMeshProUGUI: keeps its text and color so what a
// screen shows can be read back; no mesh, so textInfo holds no links (plain stand-in, not the plug-in).
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public abstract class TMP_Text : MaskableGraphic
	{
		[SerializeField] protected string m_text = string.Empty;
		[System.NonSerialized] TMP_TextInfo m_textInfo;

		public virtual string text { get { return m_text; } set { ThrowIfDestroyed(); m_text = value ?? string.Empty; } }

		public TMP_TextInfo textInfo { get { return m_textInfo ?? (m_textInfo = new TMP_TextInfo()); } }
	}

	public class TextMeshProUGUI : TMP_Text
	{
	}

	public class TMP_TextInfo
	{
		public TMP_LinkInfo[] linkInfo = new TMP_LinkInfo[0];
	}

	public struct TMP_LinkInfo
	{
		public int hashCode;
	}

	public static class TMP_TextUtilities
	{
		/// <summary>Nothing is laid out, so no link is ever under the pointer.</summary>
		public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera) { return -1; }
	}
}
