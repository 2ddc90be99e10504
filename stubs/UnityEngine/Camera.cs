// Stand-in for the engine's Camera: a component that can be enabled and disabled; nothing is drawn.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
	}
}
