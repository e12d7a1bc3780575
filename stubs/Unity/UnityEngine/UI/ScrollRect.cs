// Stand-in for Unity UI's ScrollRect: keeps its scroll position and the content and viewport it
// scrolls; nothing moves by itself (plain stand-in, not the engine).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class ScrollRect : MonoBehaviour
	{
		[Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

		[SerializeField] RectTransform m_Content;
		[SerializeField] RectTransform m_Viewport;
		// Starts at the top left, where a freshly laid out list shows.
		[SerializeField] Vector2 m_Position = new Vector2(0f, 1f);
		[NonSerialized] ScrollRectEvent m_OnValueChanged;

		/// <summary>Unity's default scroll view: "Viewport" holding "Content".</summary>
		public RectTransform viewport
		{
			get
			{
				if (m_Viewport == null) m_Viewport = (RectTransform)transform.Find("Viewport");
				return m_Viewport;
			}
			set { m_Viewport = value; }
		}

		public RectTransform content
		{
			get
			{
				if (m_Content == null) m_Content = (RectTransform)viewport.Find("Content");
				return m_Content;
			}
			set { m_Content = value; }
		}

		public ScrollRectEvent onValueChanged
		{
			get { return m_OnValueChanged ?? (m_OnValueChanged = new ScrollRectEvent()); }
			set { m_OnValueChanged = value; }
		}

		public Vector2 normalizedPosition
		{
			get { return m_Position; }
			set
			{
				if (value == m_Position) return;
				m_Position = value;
				onValueChanged.Invoke(m_Position);
			}
		}

		public float horizontalNormalizedPosition
		{
			get { return m_Position.x; }
			set { normalizedPosition = new Vector2(value, m_Position.y); }
		}

		public float verticalNormalizedPosition
		{
			get { return m_Position.y; }
			set { normalizedPosition = new Vector2(m_Position.x, value); }
		}
	}
}
