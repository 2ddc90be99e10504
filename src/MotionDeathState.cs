using UnityEngine;

public class MotionDeathState : MotionState
{
	public MotionDeathState() { }
	
	public override void Enter()
	{
		m_requestedRestart = false;
	}
	
	public override bool IsDead() { return true; }
	
	protected void DoDeath(bool bAllowRespawn, MotionStateMachine stateMachine, bool autoRespawn)
	{		
		// An active LastSpurt turns this death into an automatic respawn; the single & means
		// IsActive is always called.
		if (!autoRespawn & PowerUps.IsActive(PowerUps.Type.LastSpurt))
		{
			autoRespawn = true;
			GameState.IsLastSpurt = true;
			EventDispatch.GenerateEvent("OnStartLastSpurt");
		}
		
		if (GameState.IsAvailable)
		{
			// Is this using the tutorial and does it need to rewind.
			if (TutorialSystem.instance().isTrackTutorialEnabled())
			{
				float rewindDestination = TutorialSystem.instance().getPreviousDialogStartPosition();
				
				// Track tutorials ignore both respawn flags and rewind the player instead of
				// ending the game.
				stateMachine.RequestState(new MotionRewindState(rewindDestination));
			}
			else
			{
				GameState.RequestGameOver(bAllowRespawn, autoRespawn);
			}
		}
		else
			Application.LoadLevel(Application.loadedLevel);//if we're not preocessed by game state it means we're not in track environment and death should restart the level
	}

	private bool m_requestedRestart;
}
