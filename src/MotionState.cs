/// <summary>
/// Stand-in for the runner's motion state (the runner is not in this repository): one way of
/// moving, stacked in the runner's MotionStateMachine, which asks the top state each frame for the
/// runner's new transform.
/// </summary>
public class MotionState
{
	/// <summary>
	/// What a state does when another is requested over it: ends, or waits under the new one.
	/// </summary>
	public enum InterruptCode
	{
		KillMe,
		SuspendMe,
	}

	/// <summary>
	/// What a state works with in a frame: its machine, the runner's controls and jump, the
	/// tracker along the track and the runner's transform as it stands.
	/// </summary>
	public class TransformParameters
	{
		public MotionStateMachine StateMachine;
		public SonicController Handling;
		public SonicController Physics;
		public SonicSplineTracker Tracker;
		public LightweightTransform CurrentTransform;
	}

	public virtual void Enter()
	{
	}

	public virtual void Exit()
	{
	}

	public virtual bool IsDead()
	{
		return false;
	}

	public virtual InterruptCode OnInterrupt(MotionStateMachine machine, MotionState newState)
	{
		return InterruptCode.KillMe;
	}

	/// <summary>
	/// The runner's transform for this frame; a state that does not move it keeps it.
	/// </summary>
	public virtual LightweightTransform CalculateNewTransform(TransformParameters tParams)
	{
		return tParams.CurrentTransform;
	}
}
