using UnityEngine;

/// <summary>
/// Stand-in for the runner's track piece (the runner is not in this repository): its lanes'
/// splines, left to right.
/// </summary>
public class Track : MonoBehaviour
{
	public enum Lane
	{
		Left,
		Middle,
		Right,
	}

	[SerializeField]
	private Spline[] m_laneSplines = new Spline[3];

	/// <summary>
	/// The lane the spline runs in; a spline that is not one of the track's lanes is taken as the
	/// middle one.
	/// </summary>
	public Lane GetLaneOfSpline(Spline spline)
	{
		for (int i = 0; i < m_laneSplines.Length; ++i)
		{
			if (m_laneSplines[i] == spline)
			{
				return (Lane)i;
			}
		}
		return Lane.Middle;
	}
}
