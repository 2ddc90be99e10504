/*
 * Runs one token exchange list request as a coroutine: it sends the request, yields once per frame
 * until it finishes, then on success gathers each result entry in index order into a list and
 * raises the success event with that list, or on failure raises the fail event with the server
 * status code.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Belletra;

public class ServerGetTokenExchangeList
{
	private const string SuccessEvent = "ServerGetTokenExchangeList_Succeeded";
	private const string FailEvent    = "ServerGetTokenExchangeList_Failed";

	public ServerGetTokenExchangeList()
	{
	}
	
	public static IEnumerator Process()
	{
		NetServerGetTokenExchangeList net = new NetServerGetTokenExchangeList();
		
		net.Request();
		
		while (net.IsExecuting())
		{
			yield return null;
		}
		
		if (net.IsSucceeded())
		{
			// 交換所リストを登録
			int listCount = net.resultItems;
			
			// 初期容量設定
			List< ServerTokenExchangeData >	exchangeList = new List<ServerTokenExchangeData>( net.resultItems );
			
			for ( int i = 0 ; i < listCount ; ++i )
			{
				// チャオトークン交換所リストデータを取得.
				ServerTokenExchangeData	tokenExchangeData = net.GetResultTokenExchangeData( i );
				
				exchangeList.Add( tokenExchangeData );
			}
			
			object[] parameters = new object[] { exchangeList };
			
			EventDispatch.GenerateEvent(SuccessEvent, parameters);
		}
		else
		{
			EventDispatch.GenerateEvent(FailEvent, net.resultStCd);
		}
	}
}
