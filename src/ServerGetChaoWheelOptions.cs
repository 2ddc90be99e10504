/*
 * Fetches the normal and RSR chao wheel options as a coroutine. On success it copies both into the
 * shared ServerInterface objects and raises them with the success event; on failure only the
 * status code is raised.
 */
using System.Collections;
using Belletra;

public class ServerGetChaoWheelOptions
{
	private const string SuccessEvent = "ServerGetChaoWheelOptions_Succeeded";
	private const string FailEvent = "ServerGetChaoWheelOptions_Failed";

	public static IEnumerator Process()
	{
		NetServerGetChaoWheelOptions net = new NetServerGetChaoWheelOptions();
		net.Request();
		while ( net.IsExecuting() ) yield return null;

		if ( net.IsSucceeded() == true )
		{
			ServerChaoWheelOptions destWheelOptions = ServerInterface.ChaoWheelOptions;

			ServerChaoWheelOptions resultChaoWheelOptions = net.resultChaoWheelOptions;
			resultChaoWheelOptions.CopyTo( destWheelOptions );
			ServerChaoWheelOptions resultChaoWheelOptionsRSR = net.resultChaoWheelOptionsRSR;
			// The event receives the shared objects after the copy, not the response objects.
			resultChaoWheelOptionsRSR.CopyTo( ServerInterface.ChaoWheelOptionsRSR );

			EventDispatch.GenerateEvent( SuccessEvent, destWheelOptions, ServerInterface.ChaoWheelOptionsRSR );
		}
		else
		{
			EventDispatch.GenerateEvent( FailEvent, net.resultStCd );
		}
	}
}
