using System.Collections;
using Belletra;

public class ServerGetWheelOptions
{
	private const string SuccessEvent = "ServerGetWheelOptions_Succeeded";
	private const string FailEvent = "ServerGetWheelOptions_Failed";

	/// <summary>
	/// The reply's wheel is copied into the shared one, which the success event carries.
	/// </summary>
	public static IEnumerator Process()
	{
		NetServerGetWheelOptions net = new NetServerGetWheelOptions();
		net.Request();
		while ( net.IsExecuting() ) yield return null;

		if ( net.IsSucceeded() == true )
		{
			ServerWheelOptions wheelOptions = ServerInterface.WheelOptions;
			net.resultWheelOptions.CopyTo( wheelOptions );

			EventDispatch.GenerateEvent( SuccessEvent, wheelOptions );
		}
		else
		{
			EventDispatch.GenerateEvent( FailEvent, net.resultStCd );
		}
	}
}
