/// <summary>
/// Stand-in for the runner's rewind (the runner is not in this repository): the tracker goes back
/// to the distance given, where the tutorial's last popup started, and the state ends.
/// </summary>
public class MotionRewindState : MotionState
{
	private float m_destination;

	public MotionRewindState(float destination)
	{
		m_destination = destination;
	}

	public override LightweightTransform CalculateNewTransform(MotionState.TransformParameters tParams)
	{
		tParams.Tracker.CumulativeDistanceTravelled = m_destination;
		tParams.StateMachine.PopTopState();
		return tParams.Tracker.Update(tParams.CurrentTransform);
	}
}
