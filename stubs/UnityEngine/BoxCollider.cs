// Stand-in for the engine's BoxCollider: a box by centre and size in the object's space.
namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		/// <summary>The box in the world that holds the eight corners, turned and scaled.</summary>
		public override Bounds bounds
		{
			get
			{
				Bounds box = new Bounds( transform.TransformPoint( center ), Vector3.zero );
				for ( int corner = 0; corner < 8; ++corner )
				{
					Vector3 offset = new Vector3( ( corner & 1 ) == 0 ? -0.5f : 0.5f, ( corner & 2 ) == 0 ? -0.5f : 0.5f, ( corner & 4 ) == 0 ? -0.5f : 0.5f );
					box.Encapsulate( transform.TransformPoint( center + Vector3.Scale( size, offset ) ) );
				}
				return box;
			}
		}
	}
}
