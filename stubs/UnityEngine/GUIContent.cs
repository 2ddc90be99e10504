// Stand-in for the engine's GUIContent: the text and image of a control.
namespace UnityEngine
{
	public class GUIContent
	{
		public string text;
		public Texture image;

		public GUIContent()
		{
		}

		public GUIContent( string text )
		{
			this.text = text;
		}

		public GUIContent( Texture image )
		{
			this.image = image;
		}
	}
}
