/// <summary>
/// Stand-in for the runner's death by a fall (the runner is not in this repository): on its first
/// frame the runner dies, allowed to come back by the continue screen.
/// </summary>
public class MotionFallDeathState : MotionDeathState
{
	private bool m_done = false;

	public override LightweightTransform CalculateNewTransform(MotionState.TransformParameters tParams)
	{
		if (!m_done)
		{
			m_done = true;
			DoDeath(true, tParams.StateMachine, false);
		}
		return tParams.CurrentTransform;
	}
}
