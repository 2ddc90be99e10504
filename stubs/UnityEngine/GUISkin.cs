// Stand-in for the engine's GUISkin: the styles of the immediate-mode GUI's controls; nothing is drawn.
namespace UnityEngine
{
	public class GUISkin
	{
		private readonly GUIStyle m_label = new GUIStyle();

		public GUIStyle label
		{
			get { return m_label; }
		}
	}
}
