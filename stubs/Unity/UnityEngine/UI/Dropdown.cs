// Stand-in for Unity UI's Dropdown: keeps its options and the chosen index, and raises onValueChanged
// when the index changes (plain stand-in, not the engine).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Dropdown : Selectable
	{
		[Serializable]
		public class OptionData
		{
			public string text;
			public OptionData(string text) { this.text = text; }
		}

		[Serializable] public class DropdownEvent : UnityEvent<int> { }

		[SerializeField] List<OptionData> m_Options = new List<OptionData>();
		[SerializeField] int m_Value;
		[NonSerialized] DropdownEvent m_OnValueChanged;

		public List<OptionData> options { get { return m_Options; } set { m_Options = value; } }

		public DropdownEvent onValueChanged
		{
			get { return m_OnValueChanged ?? (m_OnValueChanged = new DropdownEvent()); }
			set { m_OnValueChanged = value; }
		}

		/// <summary>As in Unity: ignored while there are no options, else clamped to them.</summary>
		public int value
		{
			get { return m_Value; }
			set
			{
				if (value == m_Value || m_Options.Count == 0) return;
				m_Value = Mathf.Clamp(value, 0, m_Options.Count - 1);
				onValueChanged.Invoke(m_Value);
			}
		}
	}
}
