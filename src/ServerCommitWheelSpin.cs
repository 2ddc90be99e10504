using System.Collections;
using Belletra;

public class ServerCommitWheelSpin
{
	private const string SuccessEvent = "ServerCommitWheelSpin_Succeeded";
	private const string FailEvent = "ServerCommitWheelSpin_Failed";

	/// <summary>
	/// The reply's player state and wheel are copied into the shared ones, which the success event
	/// carries.
	/// </summary>
	public static IEnumerator Process()
	{
		NetServerCommitWheelSpin net = new NetServerCommitWheelSpin();
		net.Request();
		while ( net.IsExecuting() ) yield return null;

		if ( net.IsSucceeded() == true )
		{
			ServerPlayerState playerState = ServerInterface.PlayerState;
			net.resultPlayerState.CopyTo( playerState );
			ServerWheelOptions wheelOptions = ServerInterface.WheelOptions;
			net.resultWheelOptions.CopyTo( wheelOptions );

			EventDispatch.GenerateEvent( SuccessEvent, playerState, wheelOptions );
		}
		else
		{
			EventDispatch.GenerateEvent( FailEvent, net.resultStCd );
		}
	}
}
