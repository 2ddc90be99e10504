/*
 * Coroutine that sends a review notice and waits frame by frame. On success it copies the returned
 * player state into the shared ServerInterface.PlayerState. It then passes that shared object and
 * net.resultPresentStateList straight to the success event; unlike ServerSendMessage, it builds no
 * new list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Belletra;

public class ServerSendReviewNotice
{
    public ServerSendReviewNotice()
    {
    }

    public static IEnumerator Process()
    {
        NetServerSendReviewNotice net = new NetServerSendReviewNotice();

        net.Request();

        while (net.IsExecuting())
        {
            yield return null;
        }

        if (net.IsSucceeded())
        {
            // プレイヤーステータス取得
            ServerPlayerState playerState = ServerInterface.PlayerState;
            ServerPlayerState resultPlayerState = net.resultPlayerState;
            // Copying into the existing object lets other holders of ServerInterface.PlayerState
            // see the change.
            resultPlayerState.CopyTo(playerState);
			
            // イベント通知
            EventDispatch.GenerateEvent(SuccessEvent, playerState, net.resultPresentStateList);
        }
        else
        {
            // イベント通知
            EventDispatch.GenerateEvent(FailEvent, net.resultStCd);
        }
    }

    private const string SuccessEvent = "ServerSendReviewNotice_Succeeded";
    private const string FailEvent = "ServerSendReviewNotice_Failed";
}
