// Stand-in for the engine's Texture: an image's size; nothing is drawn.
namespace UnityEngine
{
	public class Texture : Object
	{
		public int width;
		public int height;

		public override string ToString()
		{
			return name + " (" + GetType().Name + " " + width + "x" + height + ")";
		}
	}
}
