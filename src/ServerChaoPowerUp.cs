/*
 * Sends a power-up request for one chao as a coroutine, polling it each frame until it finishes.
 * On success it merges the returned power-up state into the shared ServerInterface data and raises
 * an event with that response state and the free and bought red ring counts. On failure only the
 * status code is raised and no shared state changes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Belletra;

public class ServerChaoPowerUp
{
	private const string SuccessEvent = "ServerChaoPowerUp_Succeeded";
	private const string FailEvent = "ServerChaoPowerUp_Failed";

	public static IEnumerator Process( int chaoId )
	{
		NetServerChaoPowerUp net = new NetServerChaoPowerUp( chaoId );

		net.Request();
		while ( net.IsExecuting() ) yield return null;

		if ( net.IsSucceeded() == true )
		{
			List<ServerChaoPowerUpState> chaoPowerUpList = ServerInterface.ChaoPowerUpList;
			ServerChaoPowerUpState resultChaoPowerUpState = net.resultChaoPowerUpState;

			int chaoPowerUpListCount = chaoPowerUpList.Count;
			// Every list entry whose chaoId matches is overwritten, since the loop does not stop
			// at the first hit; if none matches, the list is left as it was and nothing is
			// appended.
			for ( int i = 0; i < chaoPowerUpListCount; i++ )
			{
				ServerChaoPowerUpState chaoPowerUpState = chaoPowerUpList[ i ];
				if ( resultChaoPowerUpState.chaoId == chaoPowerUpState.chaoId )
				{
					resultChaoPowerUpState.CopyTo( chaoPowerUpState );
				}
			}

			ServerChaoState state = ServerInterface.PlayerState.ChaoStateById(resultChaoPowerUpState.chaoId);
			if (state != null)
			{
				state.PowerUpLevel = resultChaoPowerUpState.powerUpLevel;
			}

			int resultNumFreeRedRings = net.resultNumFreeRedRings;
			int resultNumBuyRedRings = net.resultNumBuyRedRings;

			EventDispatch.GenerateEvent( SuccessEvent, resultChaoPowerUpState, resultNumFreeRedRings, resultNumBuyRedRings );
		}
		else
		{
			EventDispatch.GenerateEvent( FailEvent, net.resultStCd );
		}
	}
}
