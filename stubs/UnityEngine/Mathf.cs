// Stand-in for the engine's Mathf: float maths.
namespace UnityEngine
{
	/// <summary>
	/// Comparisons and clamping are done in float directly; the rest is computed in double by
	/// System.Math and cast back to float.
	/// </summary>
	public static class Mathf
	{
		public const float PI = (float)System.Math.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;

		public static float Min( float a, float b )
		{
			return a < b ? a : b;
		}

		public static float Max( float a, float b )
		{
			return a > b ? a : b;
		}

		public static int Max( int a, int b )
		{
			return a > b ? a : b;
		}

		public static float Abs( float f )
		{
			return System.Math.Abs( f );
		}

		public static float Clamp( float value, float min, float max )
		{
			return value < min ? min : ( value > max ? max : value );
		}

		public static float Clamp01( float value )
		{
			return Clamp( value, 0f, 1f );
		}

		public static float Floor( float f )
		{
			return (float)System.Math.Floor( f );
		}

		public static int FloorToInt( float f )
		{
			return (int)System.Math.Floor( f );
		}

		public static float Pow( float f, float p )
		{
			return (float)System.Math.Pow( f, p );
		}

		public static float Sin( float f )
		{
			return (float)System.Math.Sin( f );
		}
	}
}
