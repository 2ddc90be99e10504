using System.Collections;
using Belletra;

public class ServerUpdateMessage
{
	private const string SuccessEvent = "ServerUpdateMessage_Succeeded";
	private const string FailEvent = "ServerUpdateMessage_Failed";

	/// <summary>
	/// Claims messages. The success event carries the shared player state, updated from the reply,
	/// the presents and lent chao received, and the ids of the friend and operator messages that
	/// were gone.
	/// </summary>
	public static IEnumerator Process( int messageId, int operatorMessageId, long serverTime, ServerMessageEntry.MessageState messageState )
	{
		NetServerUpdateMessage net = new NetServerUpdateMessage( messageId, operatorMessageId, serverTime, messageState );
		net.Request();
		while ( net.IsExecuting() ) yield return null;

		if ( net.IsSucceeded() == true )
		{
			ServerPlayerState playerState = ServerInterface.PlayerState;
			net.resultPlayerState.CopyTo( playerState );

			EventDispatch.GenerateEvent( SuccessEvent, playerState, net.resultPresentStates, net.resultChaoRentalPresentStates,
				net.resultMissingMessageIds, net.resultMissingOperatorMessageIds );
		}
		else
		{
			EventDispatch.GenerateEvent( FailEvent, net.resultStCd );
		}
	}
}
