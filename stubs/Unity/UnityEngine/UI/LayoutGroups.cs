// Stand-in for Unity UI's layout groups: they only exist so the code can find and switch them
// (enabled); no layout is computed (plain stand-in, not the engine).
namespace UnityEngine.UI
{
	public abstract class LayoutGroup : MonoBehaviour { }

	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup { }

	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

	public class GridLayoutGroup : LayoutGroup { }
}
