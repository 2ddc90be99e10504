/*
 * Sends a prepare-purchase request for one store item as a coroutine, yields each frame until it
 * ends, then raises the success event or the fail event with the status code.
 */
using UnityEngine;
using System.Collections;
using Belletra;

public class ServerPreparePurchase
{
	private const string SuccessEvent = "ServerPreparePurchase_Succeeded";
	private const string FailEvent    = "ServerPreparePurchase_Failed";

	public ServerPreparePurchase()
	{
	}
	
	public static IEnumerator Process(int storeItemId)
	{
		NetServerPreparePurchase net = new NetServerPreparePurchase(storeItemId);
		
		net.Request();
		
		while (net.IsExecuting())
		{
			yield return null;
		}
		
		if (net.IsSucceeded())
		{
			EventDispatch.GenerateEvent(SuccessEvent);
		}
		else
		{
			EventDispatch.GenerateEvent(FailEvent, net.resultStCd);
		}
	}
}
