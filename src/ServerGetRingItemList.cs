using System.Collections;
using Belletra;

public class ServerGetRingItemList
{
	private const string SuccessEvent = "GetRingItemList_Succeeded";
	private const string FailEvent = "GetRingItemList_Failed";

	/// <summary>
	/// The items that the player can buy with rings replace ServerInterface.RingItemList, and the
	/// success event carries them.
	/// </summary>
	public static IEnumerator Process()
	{
		NetServerGetRingItemList net = new NetServerGetRingItemList();
		net.Request();
		while ( net.IsExecuting() ) yield return null;

		if ( net.IsSucceeded() == true )
		{
			ServerInterface.RingItemList.Clear();
			ServerInterface.RingItemList.AddRange( net.resultRingItemList );
			EventDispatch.GenerateEvent( SuccessEvent, net.resultRingItemList );
		}
		else
		{
			EventDispatch.GenerateEvent( FailEvent, net.resultStCd );
		}
	}
}
