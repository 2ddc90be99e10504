/*
 * Sends the chosen character id as a coroutine. It raises a success event with no data, or a fail
 * event with the status code, and changes no shared ServerInterface state.
 */
using UnityEngine;
using System.Collections;
using Belletra;

public class ServerSelectCharacter
{
	private const string SuccessEvent = "ServerSelectCharacter_Succeeded";
	private const string FailEvent = "ServerSelectCharacter_Failed";

	public static IEnumerator Process( int characterId )
	{
		NetServerSelectCharacter net = new NetServerSelectCharacter( characterId );
		net.Request();
		while ( net.IsExecuting() ) yield return null;

		if ( net.IsSucceeded() == true )
		{
			EventDispatch.GenerateEvent( SuccessEvent );
		}
		else
		{
			EventDispatch.GenerateEvent( FailEvent, net.resultStCd );
		}
	}
}
