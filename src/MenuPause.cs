/*
 * Handles suspending a run from the pause menu. Trigger_Suspended shows a waiting dialog and sends
 * the game results through EventDispatch. On success the handler hides the dialog, raises
 * OnGameSuspended, resets the game to the menu and saves the property store. On failure it only
 * hides the dialog. Event interest exists only while the component is enabled, and
 * m_isRegistedEvent keeps repeated enable or disable calls from registering or unregistering
 * twice.
 */
using UnityEngine;

public class MenuPause : MonoBehaviour
{
	private bool m_isRegistedEvent = false;

	private readonly string[] s_interestEvents = new string[]
	{
		"ServerPostGameResults_Succeeded",
		"ServerPostGameResults_Failed"
	};

	/// <summary>
	/// Reused on each suspend: its single slot is overwritten before the event is sent.
	/// </summary>
	private object[] m_parameters_1 = new object[ 1 ];

	private void OnEnable()
	{
		RegistEvents();
	}

	private void OnDisable()
	{
		UnregistEvents();
	}

	private void RegistEvents()
	{
		if ( !m_isRegistedEvent )
		{
			for ( int index = 0; index < s_interestEvents.Length; index++ )
			{
				EventDispatch.RegisterInterest( s_interestEvents[ index ], this );
			}
			m_isRegistedEvent = true;
		}
	}

	private void UnregistEvents()
	{
		if ( m_isRegistedEvent )
		{
			for ( int index = 0; index < s_interestEvents.Length; index++ )
			{
				EventDispatch.UnregisterInterest( s_interestEvents[ index ], this );
			}
			m_isRegistedEvent = false;
		}
	}

	private void Event_ServerPostGameResults_Succeeded( ServerPlayerState playerState, ServerWheelOptions wheelOptions, ServerMileageState mileageState,
														int beforeEvaluation, System.Collections.Generic.List< ServerItemState > dailyMissionIncentiveList,
														System.Collections.Generic.List< ServerMileageIncentive > mileageIncentiveList )
	{
		DialogStack.HideDialog();

		EventDispatch.GenerateEvent( "OnGameSuspended" );
		// The dialog is hidden and the suspend event raised before the reset to menu mode.
		GameState.RequestReset( GameState.Mode.Menu );
		PropertyStore.Save();
	}

	private void Event_ServerPostGameResults_Failed( ServerInterface.StatusCode statusCode )
	{
		DialogStack.HideDialog();
	}

	private void Trigger_Suspended( GameObject callObject )
	{
		DialogContent_ServerInfo.Display( DialogContent_ServerInfo.Type.WaitingForServer );

		m_parameters_1[ 0 ] = new INTzlQbhnv( true );
		EventDispatch.GenerateEvent( "ServerPostGameResults", m_parameters_1 );
	}
}
