/*
 * Requests the message lists and waits, a frame at a time, until the request ends. On success both
 * lists go to listeners as they came, with no shared state changed; on failure, the status code
 * goes instead.
 */
using System.Collections;
using Belletra;

public class ServerGetMessageList
{
	private const string SuccessEvent = "ServerGetMessageList_Succeeded";
	private const string FailEvent = "ServerGetMessageList_Failed";

	/// <summary>
	/// The success event carries the friends' messages and the operator's.
	/// </summary>
	public static IEnumerator Process()
	{
		NetServerGetMessageList net = new NetServerGetMessageList();
		net.Request();
		while ( net.IsExecuting() ) yield return null;

		if ( net.IsSucceeded() == true )
		{
			EventDispatch.GenerateEvent( SuccessEvent, net.resultMessageEntries, net.resultOperatorMessageEntries );
		}
		else
		{
			EventDispatch.GenerateEvent( FailEvent, net.resultStCd );
		}
	}
}
