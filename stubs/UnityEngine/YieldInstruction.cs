// Stand-in for the engine's YieldInstruction: what a coroutine yields to wait.
namespace UnityEngine
{
	public class YieldInstruction
	{
		internal virtual bool keepWaiting
		{
			get { return false; }
		}
	}
}
