// Stand-in for Unity UI's InputField (and the base it shares with TextMesh Pro's TMP_InputField): keeps its
// text, shows it in its text component and raises onValueChanged when the text changes (plain stand-in, not
// the engine).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	/// <summary>What InputField and TMP_InputField share: the text and its events (not a Unity type).</summary>
	public abstract class TextInput : Selectable
	{
		[Serializable] public class OnChangeEvent : UnityEvent<string> { }
		[Serializable] public class SubmitEvent : UnityEvent<string> { }

		[SerializeField] string m_Text = string.Empty;
		[NonSerialized] OnChangeEvent m_OnValueChanged;
		[NonSerialized] SubmitEvent m_OnEndEdit;

		public OnChangeEvent onValueChanged
		{
			get { return m_OnValueChanged ?? (m_OnValueChanged = new OnChangeEvent()); }
			set { m_OnValueChanged = value; }
		}

		/// <summary>Raised by whoever finishes editing (the Player's `type`, a test).</summary>
		public SubmitEvent onEndEdit
		{
			get { return m_OnEndEdit ?? (m_OnEndEdit = new SubmitEvent()); }
			set { m_OnEndEdit = value; }
		}

		public string text
		{
			get { return m_Text; }
			set
			{
				string v = value ?? string.Empty;
				if (v == m_Text) return;
				m_Text = v;
				Show(v);
				onValueChanged.Invoke(v);
			}
		}

		protected virtual void Show(string v) { }
	}

	public class InputField : TextInput
	{
		[SerializeField] Text m_TextComponent;

		/// <summary>The Text that shows the value: the child "Text", as in Unity's default input field.</summary>
		public Text textComponent
		{
			get
			{
				if (m_TextComponent == null) m_TextComponent = transform.Find("Text").GetComponent<Text>();
				return m_TextComponent;
			}
			set { m_TextComponent = value; }
		}

		protected override void Show(string v) { textComponent.text = v; }
	}
}
