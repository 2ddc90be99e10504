// Stand-in for the engine's Time: the frame loop's clock, scaled and unscaled.
namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;

		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }

		internal static void Advance( float step )
		{
			++frameCount;
			unscaledDeltaTime = step;
			// Unlike Unity, realtimeSinceStartup adds up the frame steps instead of reading the
			// wall clock.
			realtimeSinceStartup += step;
			deltaTime = step * timeScale;
			time += deltaTime;
		}
	}
}
