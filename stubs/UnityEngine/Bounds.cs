// Stand-in for the engine's Bounds: an axis-aligned box by centre and size.
namespace UnityEngine
{
	public struct Bounds
	{
		public Vector3 center;
		public Vector3 size;

		public Bounds( Vector3 center, Vector3 size )
		{
			this.center = center;
			this.size = size;
		}

		public Vector3 extents
		{
			get { return size * 0.5f; }
		}

		public Vector3 min
		{
			get { return center - extents; }
		}

		public Vector3 max
		{
			get { return center + extents; }
		}

		/// <summary>Grows the box to hold the point.</summary>
		public void Encapsulate( Vector3 point )
		{
			Vector3 low = min;
			Vector3 high = max;
			low = new Vector3( System.Math.Min( low.x, point.x ), System.Math.Min( low.y, point.y ), System.Math.Min( low.z, point.z ) );
			high = new Vector3( System.Math.Max( high.x, point.x ), System.Math.Max( high.y, point.y ), System.Math.Max( high.z, point.z ) );
			center = ( low + high ) * 0.5f;
			size = high - low;
		}
	}
}
