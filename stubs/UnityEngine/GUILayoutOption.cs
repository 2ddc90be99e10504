// Stand-in for the engine's GUILayoutOption: a layout hint, unused where nothing is laid out.
namespace UnityEngine
{
	public sealed class GUILayoutOption
	{
	}
}
