/// <summary>
/// Stand-in for the runner's enemy (the runner is not in this repository): a hazard that runs in
/// a lane of its track.
/// </summary>
public class Enemy : Hazard
{
	public Track.Lane getLane()
	{
		return m_track.GetLaneOfSpline(m_spline);
	}
}
