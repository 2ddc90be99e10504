/// <summary>
/// Stand-in for the runner's hazard (the runner is not in this repository): an obstacle or enemy
/// on a lane, which the runner meets on the hazard layer (14).
/// </summary>
public class Hazard : SpawnableObject
{
	public Spline getSpline()
	{
		return m_spline;
	}
}
