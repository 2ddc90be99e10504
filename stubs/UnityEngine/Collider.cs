// Stand-in for the engine's Collider: a shape that touches and linecasts can hit, which can be
// switched off; the base shape is a point at the object's position.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;

		/// <summary>The box in the world that holds the shape.</summary>
		public virtual Bounds bounds
		{
			get { return new Bounds( transform.position, Vector3.zero ); }
		}
	}
}
