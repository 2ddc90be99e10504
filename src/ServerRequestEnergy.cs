using System.Collections;
using Belletra;

public class ServerRequestEnergy
{
	private const string SuccessEvent = "ServerRequestEnergy_Succeeded";
	private const string FailEvent = "ServerRequestEnergy_Failed";

	/// <summary>
	/// Asks a friend for energy. The success event carries the shared player state, updated from
	/// the reply, and the server time when the request lapses.
	/// </summary>
	public static IEnumerator Process( string friendId )
	{
		NetServerRequestEnergy net = new NetServerRequestEnergy( friendId );
		net.Request();
		while ( net.IsExecuting() ) yield return null;

		if ( net.IsSucceeded() == true )
		{
			ServerPlayerState playerState = ServerInterface.PlayerState;
			net.resultPlayerState.CopyTo( playerState );

			EventDispatch.GenerateEvent( SuccessEvent, playerState, net.resultExpireTime );
		}
		else
		{
			EventDispatch.GenerateEvent( FailEvent, net.resultStCd );
		}
	}
}
