/*
 * A motion state that follows the tracker and snaps the character onto surfaces below it, then
 * hands over to a stumble once probes keep missing.
 */
using UnityEngine;

public class MotionWallRunState : MotionState
{
	/// <summary>
	/// Cleared on the first frame where both probes miss; a later frame where both miss then swaps
	/// this state for a stumble.
	/// </summary>
	private bool m_runningOnWall = true;
	
	public MotionWallRunState()
	{
		m_runningOnWall = true;
	}

	public override void Enter()
	{		
		// do nothing
	}
	
	public override void Exit()
	{
		// do nothing
	}
	
	public override MotionState.InterruptCode OnInterrupt(MotionStateMachine machine, MotionState newState)
	{
		return MotionState.InterruptCode.SuspendMe;
	}

	public override LightweightTransform CalculateNewTransform(MotionState.TransformParameters tParams)
	{	
		tParams.Physics.ClearJump();
		LightweightTransform newTransform = tParams.Tracker.Update(tParams.CurrentTransform);

		RaycastHit hitInfo;
		
		// The probe runs from 3 units above to 1 unit below the tracked position along its up
		// axis.
		Vector3 pos = newTransform.Location + (newTransform.Up * 3.0f);
		Vector3 posEnd = pos - (newTransform.Up * 4.0f);
		
		Debug.DrawLine(pos, posEnd, Color.red);
		
		if( Physics.Linecast(pos, posEnd, out hitInfo, 1048576))
		{
			// The result sits 0.1 above the hit point and keeps the tracker's orientation.
			return new LightweightTransform(hitInfo.point + (newTransform.Up * 0.1f), newTransform.Orientation);
		}
		else
		{
			// The second probe is shifted 0.8 back along forwards; a hit there returns the tracked
			// transform unchanged.
			float wallDist = 0.8f;
			
			pos += (newTransform.Forwards * -wallDist);
			posEnd += (newTransform.Forwards * -wallDist);
			
			Debug.DrawLine(pos, posEnd, Color.magenta);
			// do a linecast to check for a wall as well.. if not don't override the original track
			if( Physics.Linecast(pos, posEnd, 1048576))
			{
				// do nothing
				return newTransform;
			}
		}
		
		if(m_runningOnWall == false)
		{
			tParams.StateMachine.PopTopState();

			tParams.StateMachine.RequestState(new MotionStumbleState(tParams.Handling.gameObject, tParams.Handling));
		}
		
		m_runningOnWall = false;
		
		return newTransform;
	}
}
