// Stand-in for the engine's Texture2D: an image loaded from a download or a bundle; nothing is drawn.
namespace UnityEngine
{
	public class Texture2D : Texture
	{
	}
}
