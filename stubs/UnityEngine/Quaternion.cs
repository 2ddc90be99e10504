// Stand-in for the engine's Quaternion: a rotation, with the engine's conventions (Euler angles in
// degrees, applied about z, then x, then y; a look rotation turns +z to the forward direction).
using System;

namespace UnityEngine
{
	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion( float x, float y, float z, float w )
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity
		{
			get { return new Quaternion( 0f, 0f, 0f, 1f ); }
		}

		/// <summary>A turn of angle degrees about the axis.</summary>
		public static Quaternion AngleAxis( float angle, Vector3 axis )
		{
			Vector3 unit = axis.normalized;
			double half = angle * Mathf.Deg2Rad * 0.5;
			float sin = (float)Math.Sin( half );
			return new Quaternion( unit.x * sin, unit.y * sin, unit.z * sin, (float)Math.Cos( half ) );
		}

		public static Quaternion Euler( float x, float y, float z )
		{
			return AngleAxis( y, Vector3.up ) * AngleAxis( x, Vector3.right ) * AngleAxis( z, new Vector3( 0f, 0f, 1f ) );
		}

		public static Quaternion Euler( Vector3 euler )
		{
			return Euler( euler.x, euler.y, euler.z );
		}

		/// <summary>The rotation that turns +z to forward and +y as near to upwards as it can.</summary>
		public static Quaternion LookRotation( Vector3 forward, Vector3 upwards )
		{
			Vector3 f = forward.normalized;
			if ( f.sqrMagnitude == 0f )
			{
				return identity;
			}
			Vector3 r = Vector3.Cross( upwards, f ).normalized;
			if ( r.sqrMagnitude == 0f )
			{
				return FromToRotation( f );
			}
			Vector3 u = Vector3.Cross( f, r );
			return FromAxes( r, u, f );
		}

		public static Quaternion Inverse( Quaternion q )
		{
			float norm = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
			return norm > 0f ? new Quaternion( -q.x / norm, -q.y / norm, -q.z / norm, q.w / norm ) : identity;
		}

		/// <summary>The angles in degrees, from 0 to 360, that Euler turns back into this rotation.</summary>
		public Vector3 eulerAngles
		{
			get
			{
				float m12 = 2f * ( y * z - w * x );
				float ax = (float)Math.Asin( Mathf.Clamp( -m12, -1f, 1f ) );
				float ay;
				float az;
				if ( Math.Abs( m12 ) < 0.99999f )
				{
					ay = (float)Math.Atan2( 2f * ( x * z + w * y ), 1f - 2f * ( x * x + y * y ) );
					az = (float)Math.Atan2( 2f * ( x * y + w * z ), 1f - 2f * ( x * x + z * z ) );
				}
				else
				{
					// Looking straight up or down: the turn about z folds into the turn about y.
					ay = (float)Math.Atan2( -2f * ( x * z - w * y ), 1f - 2f * ( y * y + z * z ) );
					az = 0f;
				}
				return new Vector3( Degrees( ax ), Degrees( ay ), Degrees( az ) );
			}
		}

		public static Quaternion operator *( Quaternion a, Quaternion b )
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z );
		}

		/// <summary>The point turned by the rotation.</summary>
		public static Vector3 operator *( Quaternion q, Vector3 v )
		{
			Vector3 axis = new Vector3( q.x, q.y, q.z );
			Vector3 t = Vector3.Cross( axis, v ) * 2f;
			return v + t * q.w + Vector3.Cross( axis, t );
		}

		private static float Degrees( float radians )
		{
			float degrees = radians * Mathf.Rad2Deg;
			degrees %= 360f;
			return degrees < 0f ? degrees + 360f : degrees;
		}

		/// <summary>The rotation whose matrix has the columns r, u and f.</summary>
		private static Quaternion FromAxes( Vector3 r, Vector3 u, Vector3 f )
		{
			float trace = r.x + u.y + f.z;
			if ( trace > 0f )
			{
				float s = (float)Math.Sqrt( trace + 1f ) * 2f;
				return new Quaternion( ( u.z - f.y ) / s, ( f.x - r.z ) / s, ( r.y - u.x ) / s, 0.25f * s );
			}
			if ( r.x > u.y && r.x > f.z )
			{
				float s = (float)Math.Sqrt( 1f + r.x - u.y - f.z ) * 2f;
				return new Quaternion( 0.25f * s, ( u.x + r.y ) / s, ( f.x + r.z ) / s, ( u.z - f.y ) / s );
			}
			if ( u.y > f.z )
			{
				float s = (float)Math.Sqrt( 1f + u.y - r.x - f.z ) * 2f;
				return new Quaternion( ( u.x + r.y ) / s, 0.25f * s, ( f.y + u.z ) / s, ( f.x - r.z ) / s );
			}
			float t = (float)Math.Sqrt( 1f + f.z - r.x - u.y ) * 2f;
			return new Quaternion( ( f.x + r.z ) / t, ( f.y + u.z ) / t, 0.25f * t, ( r.y - u.x ) / t );
		}

		/// <summary>The shortest turn from +z to the direction, for a forward along the up vector.</summary>
		private static Quaternion FromToRotation( Vector3 to )
		{
			Vector3 from = new Vector3( 0f, 0f, 1f );
			Vector3 axis = Vector3.Cross( from, to );
			float dot = Vector3.Dot( from, to );
			if ( axis.sqrMagnitude == 0f )
			{
				return dot > 0f ? identity : AngleAxis( 180f, Vector3.up );
			}
			return AngleAxis( (float)Math.Acos( Mathf.Clamp( dot, -1f, 1f ) ) * Mathf.Rad2Deg, axis );
		}
	}
}
