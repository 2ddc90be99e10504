using System.Collections;
using Belletra;

public class ServerRetrievePlayerState
{
	private const string SuccessEvent = "ServerRetrievePlayerState_Succeeded";
	private const string FailEvent = "ServerRetrievePlayerState_Failed";

	/// <summary>
	/// The reply's player state is copied into the shared one, which the success event carries.
	/// </summary>
	public static IEnumerator Process()
	{
		NetServerRetrievePlayerState net = new NetServerRetrievePlayerState();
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
