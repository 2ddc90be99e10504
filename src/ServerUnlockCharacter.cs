using System.Collections;
using Belletra;

public class ServerUnlockCharacter
{
	private const string SuccessEvent = "ServerUnlockCharacter_Succeeded";
	private const string FailEvent = "ServerUnlockCharacter_Failed";

	/// <summary>
	/// The reply's player state is copied into the shared one, which the success event carries.
	/// </summary>
	public static IEnumerator Process( int characterId, int numTokens )
	{
		NetServerUnlockCharacter net = new NetServerUnlockCharacter( characterId, numTokens );
		net.Request();
		while ( net.IsExecuting() ) yield return null;

		if ( net.IsSucceeded() == true )
		{
			ServerPlayerState playerState = ServerInterface.PlayerState;
			net.resultPlayerState.CopyTo( playerState );

			EventDispatch.GenerateEvent( SuccessEvent, playerState );
		}
		else
		{
			EventDispatch.GenerateEvent( FailEvent, net.resultStCd );
		}
	}
}
