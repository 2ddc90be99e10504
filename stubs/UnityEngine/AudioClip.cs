// Stand-in for the engine's AudioClip: a sound asset, with nothing to hear.
namespace UnityEngine
{
	public class AudioClip : Object
	{
	}
}
