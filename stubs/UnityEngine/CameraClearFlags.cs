// Stand-in for the engine's CameraClearFlags: what a camera clears before it draws.
namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1,
		Depth = 3,
		Nothing = 4,
	}
}
