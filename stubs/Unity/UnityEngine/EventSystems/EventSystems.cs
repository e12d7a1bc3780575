// Stand-in for the Unity engine's EventSystems: the pointer-click handler interface and its event data.
// Plain stand-in, not the engine.
namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

	public partial class EventSystem : MonoBehaviour { }
	public partial class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}
	public partial class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public Vector2 position { get; set; }
	}
}
