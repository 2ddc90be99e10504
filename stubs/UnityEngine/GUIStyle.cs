// Stand-in for the engine's GUIStyle: a look for a control, unused where nothing is drawn.
namespace UnityEngine
{
	public class GUIStyle
	{
	}
}
