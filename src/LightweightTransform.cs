using UnityEngine;

/// <summary>
/// Stand-in for the runner's light transform (the runner is not in this repository): a position
/// and an orientation, with the directions the orientation gives.
/// </summary>
public class LightweightTransform
{
	public Vector3 Location;
	public Quaternion Orientation;

	public LightweightTransform(Vector3 location, Quaternion orientation)
	{
		Location = location;
		Orientation = orientation;
	}

	public Vector3 Forwards
	{
		get { return Orientation * Vector3.forward; }
	}

	public Vector3 Up
	{
		get { return Orientation * Vector3.up; }
	}
}
