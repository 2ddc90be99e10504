// Stand-in for the engine's KeyCode: the keys the project reads.
namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27
	}
}
