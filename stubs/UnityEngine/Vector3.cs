// Stand-in for the engine's Vector3.
namespace UnityEngine
{
	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3( float x, float y, float z )
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public Vector3( float x, float y ) : this( x, y, 0f )
		{
		}

		public static Vector3 zero
		{
			get { return new Vector3( 0f, 0f, 0f ); }
		}

		public static Vector3 one
		{
			get { return new Vector3( 1f, 1f, 1f ); }
		}

		public static Vector3 up
		{
			get { return new Vector3( 0f, 1f, 0f ); }
		}

		public static Vector3 down
		{
			get { return new Vector3( 0f, -1f, 0f ); }
		}

		public static Vector3 right
		{
			get { return new Vector3( 1f, 0f, 0f ); }
		}

		public static Vector3 forward
		{
			get { return new Vector3( 0f, 0f, 1f ); }
		}

		public float sqrMagnitude
		{
			get { return x * x + y * y + z * z; }
		}

		public float magnitude
		{
			get { return (float)System.Math.Sqrt( sqrMagnitude ); }
		}

		/// <summary>The vector at length 1, or zero for a vector too short to have a direction.</summary>
		public Vector3 normalized
		{
			get
			{
				float length = magnitude;
				return length > 1e-5f ? this / length : zero;
			}
		}

		public void Set( float newX, float newY, float newZ )
		{
			x = newX;
			y = newY;
			z = newZ;
		}

		/// <summary>From a to b by t, with t held between 0 and 1.</summary>
		public static Vector3 Lerp( Vector3 a, Vector3 b, float t )
		{
			t = Mathf.Clamp01( t );
			return a + ( b - a ) * t;
		}

		/// <summary>The two vectors multiplied component by component.</summary>
		public static Vector3 Scale( Vector3 a, Vector3 b )
		{
			return new Vector3( a.x * b.x, a.y * b.y, a.z * b.z );
		}

		public static float Dot( Vector3 a, Vector3 b )
		{
			return a.x * b.x + a.y * b.y + a.z * b.z;
		}

		public static Vector3 Cross( Vector3 a, Vector3 b )
		{
			return new Vector3( a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x );
		}

		public override string ToString()
		{
			return "(" + x.ToString( "F1" ) + ", " + y.ToString( "F1" ) + ", " + z.ToString( "F1" ) + ")";
		}

		public static implicit operator Vector3( Vector2 v )
		{
			return new Vector3( v.x, v.y, 0f );
		}

		public static Vector3 operator +( Vector3 a, Vector3 b )
		{
			return new Vector3( a.x + b.x, a.y + b.y, a.z + b.z );
		}

		public static Vector3 operator -( Vector3 a, Vector3 b )
		{
			return new Vector3( a.x - b.x, a.y - b.y, a.z - b.z );
		}

		public static Vector3 operator -( Vector3 a )
		{
			return new Vector3( -a.x, -a.y, -a.z );
		}

		public static Vector3 operator *( Vector3 a, float d )
		{
			return new Vector3( a.x * d, a.y * d, a.z * d );
		}

		public static Vector3 operator *( float d, Vector3 a )
		{
			return a * d;
		}

		public static Vector3 operator /( Vector3 a, float d )
		{
			return new Vector3( a.x / d, a.y / d, a.z / d );
		}

	}
}
