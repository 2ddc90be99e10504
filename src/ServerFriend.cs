/*
 * Three coroutines, each sending one friend-related request, waiting for it to finish and then
 * raising a success or fail event. The two list requests rebuild shared ServerInterface lists from
 * the response, and the invite request refreshes the shared player state. No shared state is
 * touched on failure, where only the status code is passed on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Belletra;

public class ServerGetFriendsList
{
	private const string SuccessEvent = "ServerGetFriendsList_Succeeded";
	private const string FailEvent = "ServerGetFriendsList_Failed";

	public static IEnumerator Process( int first, int count )
	{
		NetServerGetFriendsList net = new NetServerGetFriendsList( first, count );
		net.Request();
		while ( net.IsExecuting() ) yield return null;

		if ( net.IsSucceeded() == true )
		{
			int resultLastOffset          = net.resultLastOffset;
			int resultInvitedFriends      = net.resultInvitedTotalFriends;
			List<ServerFriendEntry> friendsList = ServerInterface.FriendsList;
			// The list is cleared before filling, so the shared list holds only the entries of
			// this response and none from earlier ranges; the event passes this same shared list,
			// so a later call empties what listeners received.
			friendsList.Clear();

			int resultFriends = net.resultFriends;
			for ( int i = 0; i < resultFriends; i++ )
			{
				ServerFriendEntry friendEntry = net.GetResultFriendEntry( i );
				friendsList.Add( friendEntry );
			}
			int incentives = net.resultIncentives;
			// Incentives go into a new list with its capacity preset to the reported count; the
			// list is handed only to the event and is not kept in ServerInterface.
			List<ServerItemIncentiveState> incentiveList = new List<ServerItemIncentiveState>(incentives);
			for (int i = 0; i < incentives; ++i ) 
			{
				ServerItemIncentiveState incentiveState = net.GetResultIncentiveState(i);
				incentiveList.Add(incentiveState);
			}
			EventDispatch.GenerateEvent( SuccessEvent, resultInvitedFriends, incentiveList, friendsList, resultLastOffset );
		}
		else
		{
			EventDispatch.GenerateEvent( FailEvent, net.resultStCd );
		}
	}
}

public class ServerGetGameFriendsList
{
	private const string SuccessEvent = "ServerGetGameFriendsList_Succeeded";
	private const string FailEvent = "ServerGetGameFriendsList_Failed";

	public static IEnumerator Process( int first, int count )
	{
		NetServerGetGameFriendsList net = new NetServerGetGameFriendsList( first, count );
		net.Request();
		while ( net.IsExecuting() ) yield return null;

		if ( net.IsSucceeded() == true )
		{
			int resultLastOffset = net.resultLastOffset;

			List<ServerGameFriendEntry> gameFriendsList = ServerInterface.GameFriendsList;
			// The same clear-then-fill rule as the friends list applies: only this response's game
			// friends remain.
			gameFriendsList.Clear();

			int resultGameFriends = net.resultGameFriends;
			for ( int i = 0; i < resultGameFriends; i++ )
			{
				ServerGameFriendEntry gameFriendEntry = net.GetResultGameFriendEntry( i );
				gameFriendsList.Add( gameFriendEntry );
			}
			EventDispatch.GenerateEvent( SuccessEvent, gameFriendsList, resultLastOffset );
		}
		else
		{
			EventDispatch.GenerateEvent( FailEvent, net.resultStCd );
		}
	}
}

public class ServerSendInvite
{
	private const string SuccessEvent = "ServerSendInvite_Succeeded";
	private const string FailEvent = "ServerSendInvite_Failed";

	public static IEnumerator Process( string friendId )
	{
		NetServerSendInvite net = new NetServerSendInvite( friendId );
		net.Request();
		while ( net.IsExecuting() ) yield return null;

		if ( net.IsSucceeded() == true )
		{
			ServerPlayerState playerState = ServerInterface.PlayerState;
			ServerPlayerState resultPlayerState = net.resultPlayerState;
			resultPlayerState.CopyTo( playerState );
	
			int resultIncentiveNum = net.resultIncentiveItemStates;
			// The present states are gathered in a fresh list used only by the event; the player
			// state passed alongside it is the shared object after CopyTo.
			List<ServerPresentState> resultIncentiveList = new List<ServerPresentState>(resultIncentiveNum);
			for ( int i = 0; i < resultIncentiveNum; i++ )
			{
				ServerPresentState state = net.GetResultIncentiveItemState( i );
				resultIncentiveList.Add( state );
			}

			EventDispatch.GenerateEvent( SuccessEvent, playerState, resultIncentiveList );
		}
		else
		{
			EventDispatch.GenerateEvent( FailEvent, net.resultStCd );
		}
	}
}
