using UnityEngine;

/// <summary>
/// Stand-in for the runner's spline (the runner is not in this repository): one lane of the track,
/// a straight line from the object's position along its forward direction.
/// </summary>
public class Spline : MonoBehaviour
{
	/// <summary>
	/// The point at that distance along the lane, facing along it.
	/// </summary>
	public LightweightTransform GetTransform(float distance)
	{
		return new LightweightTransform(transform.position + transform.forward * distance, transform.rotation);
	}
}
