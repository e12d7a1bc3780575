// Stand-in for Unity UI's Text: keeps the string it is given so what a screen shows can be read back
// (plain stand-in, not the engine).
namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		[SerializeField] protected string m_Text = string.Empty;

		public virtual string text { get { return m_Text; } set { ThrowIfDestroyed(); m_Text = value ?? string.Empty; } }
	}
}
