// Stand-in for the engine's Material: the texture it draws with; nothing is drawn.
namespace UnityEngine
{
	public class Material : Object
	{
		public Texture mainTexture;
	}
}
