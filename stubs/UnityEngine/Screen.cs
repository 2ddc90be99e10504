// Stand-in for the engine's Screen: the size of the host's screen in pixels.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width = 640;
		public static int height = 1136;
	}
}
