/*
 * Commits a chao wheel spin of the given type as a coroutine. On success it copies the returned
 * normal and RSR wheel options and the player state into the shared ServerInterface objects before
 * raising the success event. On failure only the status code is raised.
 */
using System.Collections;
using Belletra;

public class ServerCommitChaoWheelSpin
{
	private const string	SuccessEvent	= "ServerCommitChaoWheelSpin_Succeeded";
	private const string	FailEvent		= "ServerCommitChaoWheelSpin_Failed";

	public static IEnumerator Process( ServerConstants.ChaoSpinType type )
	{
		NetServerCommitChaoWheelSpin net = new NetServerCommitChaoWheelSpin( type );
		net.Request();
		while ( net.IsExecuting() ) yield return null;

		if ( net.IsSucceeded() == true )
		{
			ServerChaoWheelOptions destWheelOptions = ServerInterface.ChaoWheelOptions;
			ServerChaoWheelOptions resultChaoWheelOptions = net.resultChaoWheelOptions;
			resultChaoWheelOptions.CopyTo( destWheelOptions );

			ServerChaoWheelOptions destWheelOptionsRSR = ServerInterface.ChaoWheelOptionsRSR;
			ServerChaoWheelOptions resultChaoWheelOptionsRSR = net.resultChaoWheelOptionsRSR;
			resultChaoWheelOptionsRSR.CopyTo( destWheelOptionsRSR );

			ServerChaoSpinResult resultChaoSpinResult = net.resultChaoWheelResult;

			ServerPlayerState playerState = ServerInterface.PlayerState;
			ServerPlayerState resultPlayerState = net.resultPlayerState;
			resultPlayerState.CopyTo( playerState );

			EventDispatch.GenerateEvent( SuccessEvent,
										 playerState,
										 (net.paramChaoSpinType == ServerConstants.ChaoSpinType.RSR) ? destWheelOptionsRSR : destWheelOptions,
 										 resultChaoSpinResult );
		}
		else
		{
			EventDispatch.GenerateEvent( FailEvent, net.resultStCd );
		}
	}
}
