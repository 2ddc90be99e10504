/*
 * A coroutine sends a token exchange for an item id and yields each frame until the request
 * finishes. It then copies the returned player state into ServerInterface.PlayerState and raises
 * the success event, or raises the failure event with the status code.
 */
using System.Collections;
using UnityEngine;
using Belletra;

public class ServerTokenExchange
{
	const string SuccessEvent = "ServerTokenExchange_Succeeded";
	const string FailEvent = "ServerTokenExchange_Failed";

	public static IEnumerator Process(int exchangeItemId)
	{
		// ネットワーク通信処理移譲.
		NetServerTokenExchange net = new NetServerTokenExchange(exchangeItemId);
		net.Request();

		// 応答まで待機.
		while (net.IsExecuting())
		{
			yield return null;
		}

		// 応答取得.
		if (net.IsSucceeded())
		{
			// プレイヤー情報を取得してから更新する.
			ServerPlayerState currentState = ServerInterface.PlayerState;
			ServerPlayerState newState = net.resultPlayerState;
			newState.CopyTo(currentState);

			object[] currentStateEventParam = new object[1] { currentState };
			EventDispatch.GenerateEvent( SuccessEvent, currentStateEventParam );
		}
		else
		{
			// エラーが返ってきたのでエラー時の処理を進める.
			EventDispatch.GenerateEvent( FailEvent, net.resultStCd );
		}
		yield break;
	}
}
