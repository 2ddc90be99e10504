// Stand-in for the engine's Mathf: float maths.
namespace UnityEngine
{
	public static class Mathf
	{
		public static float Min( float a, float b )
		{
			return a < b ? a : b;
		}

		public static float Floor( float f )
		{
			return (float)System.Math.Floor( f );
		}
	}
}
