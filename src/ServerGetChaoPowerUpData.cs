/*
 * Fetches power-up data for all chao as a coroutine. On success it replaces the shared power-up
 * list with the response and raises that list with the success event; on failure it raises only
 * the status code.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Belletra;

public class ServerGetChaoPowerUpData
{
	private const string SuccessEvent = "ServerGetChaoPowerUpData_Succeeded";
	private const string FailEvent = "ServerGetChaoPowerUpData_Failed";

	public static IEnumerator Process()
	{
		NetServerGetChaoPowerUpData net = new NetServerGetChaoPowerUpData();

		net.Request();
		while ( net.IsExecuting() ) yield return null;

		if ( net.IsSucceeded() == true )
		{
			// pupulate Chao Power Up Data
			List<ServerChaoPowerUpState> chaoPowerUpList = ServerInterface.ChaoPowerUpList;
			chaoPowerUpList.Clear();

			int resultChaoPowerUpState = net.resultChaoPowerUpState;
			for ( int i = 0; i < resultChaoPowerUpState; i++ )
			{
				ServerChaoPowerUpState chaoPowerUpState = net.GetChaoPowerUpState( i );
				chaoPowerUpList.Add( chaoPowerUpState );

					// Each entry also pushes its powerUpLevel into the player's matching chao
					// state, so the two stay in step; chao ids with no state in PlayerState are
					// skipped.
					ServerChaoState state = ServerInterface.PlayerState.ChaoStateById(chaoPowerUpState.chaoId);
					if (state != null)
					{
						state.PowerUpLevel = chaoPowerUpState.powerUpLevel;
					}

			}

			EventDispatch.GenerateEvent( SuccessEvent, chaoPowerUpList );
		}
		else
		{
			EventDispatch.GenerateEvent( FailEvent, net.resultStCd );
		}
	}
}
