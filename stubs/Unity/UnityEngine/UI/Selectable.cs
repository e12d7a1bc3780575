// Stand-in for Unity UI's Selectable and Button: a button keeps its interactable flag and runs the
// listeners of onClick when invoked (plain stand-in, not the engine).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Selectable : MonoBehaviour
	{
		[SerializeField] bool m_Interactable = true;

		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
	}

	public class Button : Selectable
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }

		// Listeners added at run time are not copied by Instantiate, as in Unity.
		[NonSerialized] ButtonClickedEvent m_OnClick;

		public ButtonClickedEvent onClick
		{
			get { return m_OnClick ?? (m_OnClick = new ButtonClickedEvent()); }
			set { m_OnClick = value; }
		}
	}
}
