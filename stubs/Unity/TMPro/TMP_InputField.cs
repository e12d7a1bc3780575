// Stand-in for TextMesh Pro's TMP_InputField: keeps its text and raises onValueChanged when it
// changes; the text and events come from the shared UnityEngine.UI.TextInput (plain stand-in, not the plug-in).
using UnityEngine.UI;

namespace TMPro
{
	public class TMP_InputField : TextInput { }
}
