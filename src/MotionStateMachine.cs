using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Stand-in for the runner's motion state machine (the runner is not in this repository): a stack
/// of motion states on the runner's object. Each frame the top state computes the runner's new
/// transform from the runner's controls (SonicController) and its tracker (SonicSplineTracker).
/// </summary>
public class MotionStateMachine : MonoBehaviour
{
	private List<MotionState> m_states = new List<MotionState>();

	public MotionState TopState
	{
		get { return m_states.Count > 0 ? m_states[m_states.Count - 1] : null; }
	}

	/// <summary>
	/// Puts the state on top; the state under it ends or waits, as its OnInterrupt answers.
	/// </summary>
	public void RequestState(MotionState state)
	{
		MotionState top = TopState;
		if (top != null && top.OnInterrupt(this, state) == MotionState.InterruptCode.KillMe)
		{
			PopTopState();
		}
		m_states.Add(state);
		state.Enter();
	}

	/// <summary>
	/// Ends the top state; the one under it, if any, goes on.
	/// </summary>
	public void PopTopState()
	{
		MotionState top = TopState;
		if (top != null)
		{
			m_states.RemoveAt(m_states.Count - 1);
			top.Exit();
		}
	}

	void Update()
	{
		MotionState top = TopState;
		if (top == null)
		{
			return;
		}
		MotionState.TransformParameters tParams = new MotionState.TransformParameters();
		tParams.StateMachine = this;
		tParams.Handling = GetComponent<SonicController>();
		tParams.Physics = tParams.Handling;
		tParams.Tracker = GetComponent<SonicSplineTracker>();
		tParams.CurrentTransform = new LightweightTransform(transform.position, transform.rotation);
		LightweightTransform newTransform = top.CalculateNewTransform(tParams);
		transform.position = newTransform.Location;
		transform.rotation = newTransform.Orientation;
	}
}
