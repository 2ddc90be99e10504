// Stand-in for the engine's GUIStyle: a look for a control, held but unused where nothing is drawn.
namespace UnityEngine
{
	public class GUIStyle
	{
		public TextAnchor alignment;
	}
}
