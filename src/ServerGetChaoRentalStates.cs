using System.Collections;
using Belletra;

public class ServerGetChaoRentalStates
{
	private const string SuccessEvent = "ServerGetChaoRentalStates_Succeeded";
	private const string FailEvent = "ServerGetChaoRentalStates_Failed";

	/// <summary>
	/// Asks for count of the friends' rental chao from offset; the page and the offset of its last
	/// entry (-1 when the list ends with it) go to the listeners.
	/// </summary>
	public static IEnumerator Process( int offset, int count )
	{
		NetServerGetChaoRentalStates net = new NetServerGetChaoRentalStates( offset, count );
		net.Request();
		while ( net.IsExecuting() ) yield return null;

		if ( net.IsSucceeded() == true )
		{
			EventDispatch.GenerateEvent( SuccessEvent, net.resultChaoRentalStateList, net.resultLastOffset );
		}
		else
		{
			EventDispatch.GenerateEvent( FailEvent, net.resultStCd );
		}
	}
}
