// Stand-in for the engine's Profiler: the heap in use, from the runtime's own count.
namespace UnityEngine
{
	public static class Profiler
	{
		public static uint usedHeapSize
		{
			get { return (uint)System.GC.GetTotalMemory( false ); }
		}
	}
}
