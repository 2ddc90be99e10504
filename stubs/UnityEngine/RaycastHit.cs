// Stand-in for the engine's RaycastHit: where a cast met a collider.
namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point;
	}
}
