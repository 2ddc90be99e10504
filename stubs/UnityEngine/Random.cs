// Stand-in for the engine's Random: numbers from one shared generator.
namespace UnityEngine
{
	public static class Random
	{
		private static readonly System.Random s_generator = new System.Random();

		/// <summary>A whole number from min up to, but not including, max; min when max is not above it.</summary>
		public static int Range( int min, int max )
		{
			return max > min ? s_generator.Next( min, max ) : min;
		}
	}
}
