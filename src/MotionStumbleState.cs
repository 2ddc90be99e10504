using UnityEngine;

/// <summary>
/// Stand-in for the runner's stumble (the runner is not in this repository): the runner goes on
/// along its track with no control for a moment, then the state ends.
/// </summary>
public class MotionStumbleState : MotionState
{
	private const float STUMBLE_TIME = 0.5f;

	private SonicController m_handling;
	private float m_time;

	public MotionStumbleState(GameObject runner, SonicController handling)
	{
		m_handling = handling;
	}

	public override void Enter()
	{
		m_time = 0.0f;
		m_handling.AddLimit(SonicController.Type.All);
	}

	public override void Exit()
	{
		m_handling.ClearLimit();
	}

	public override LightweightTransform CalculateNewTransform(MotionState.TransformParameters tParams)
	{
		m_time += Time.deltaTime;
		if (m_time >= STUMBLE_TIME)
		{
			tParams.StateMachine.PopTopState();
		}
		return tParams.Tracker.Update(tParams.CurrentTransform);
	}
}
