// Stand-in for Unity UI's InputField: keeps its text, shows it in its text component and raises
// onValueChanged when the text changes (plain stand-in, not the engine).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class InputField : Selectable
	{
		[Serializable] public class OnChangeEvent : UnityEvent<string> { }
		[Serializable] public class SubmitEvent : UnityEvent<string> { }

		[SerializeField] string m_Text = string.Empty;
		[SerializeField] Text m_TextComponent;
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

		public string text
		{
			get { return m_Text; }
			set
			{
				string v = value ?? string.Empty;
				if (v == m_Text) return;
				m_Text = v;
				textComponent.text = v;
				onValueChanged.Invoke(v);
			}
		}
	}
}
