using UnityEngine;

/// <summary>
/// Stand-in for the runner's ring generator (the runner is not in this repository): the ring
/// sequences placed on the track, its active children.
/// </summary>
public class RingGenerator : MonoBehaviour
{
	public RingSequence[] GetSequences()
	{
		return GetComponentsInChildren<RingSequence>();
	}
}
