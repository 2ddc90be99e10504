// Stand-in for the engine's GUIContent: the text and image of a control.
namespace UnityEngine
{
	public class GUIContent
	{
		public string text;
		public Texture image;
	}
}
