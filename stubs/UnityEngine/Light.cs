// Stand-in for the engine's Light: holds its type and colour; nothing is lit.
namespace UnityEngine
{
	public class Light : Behaviour
	{
		public LightType type = LightType.Point;
		public Color color = Color.white;
	}
}
