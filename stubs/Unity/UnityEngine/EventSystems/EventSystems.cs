// Stand-in for the Unity engine's EventSystems: the pointer-click handler interface and its event data.
// Plain stand-in, not the engine.
namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

	public partial class BaseEventData { }
	public partial class PointerEventData : BaseEventData { }
}
