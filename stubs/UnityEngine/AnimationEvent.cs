// Stand-in for the engine's AnimationEvent: a call that an animation clip makes at a time of its own;
// the stand-in's clips play for no time, so none is made.
namespace UnityEngine
{
	public class AnimationEvent
	{
	}
}
