using System.Collections;
using Belletra;

public class ServerReLogin
{
	private const string SuccessEvent = "ServerReLogin_Succeeded";
	private const string FailEvent = "ServerReLogin_Failed";

	/// <summary>
	/// Logs in again, as the same player, for a new session id; the login state takes both.
	/// </summary>
	public static IEnumerator Process( string lineId, string altLineId, string lineAuthToken )
	{
		NetServerReLogin net = new NetServerReLogin( lineId, altLineId, lineAuthToken );
		net.Request();
		while ( net.IsExecuting() ) yield return null;

		if ( net.IsSucceeded() == true )
		{
			ServerLoginState loginState = ServerInterface.LoginState;
			loginState.m_lineId			= net.paramLineId;
			loginState.m_altLineId		= net.paramAltLineId;
			loginState.m_lineAuthToken	= net.paramLineAuth;
			loginState.sessionId		= net.resultSessionId;

			EventDispatch.GenerateEvent( SuccessEvent );
		}
		else
		{
			EventDispatch.GenerateEvent( FailEvent, net.resultStCd );
		}
	}
}
