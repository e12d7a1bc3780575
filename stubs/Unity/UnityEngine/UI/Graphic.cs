// Stand-in for Unity UI's Graphic and MaskableGraphic: the base of the visible UI pieces, keeping
// their color so it can be read back (plain stand-in, not the engine).
namespace UnityEngine.UI
{
	public abstract class Graphic : MonoBehaviour
	{
		[SerializeField] protected Color m_Color = Color.white;

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
	}

	public abstract class MaskableGraphic : Graphic
	{
	}
}
