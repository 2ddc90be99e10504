/*
 * Coroutine that sends a message to a friend. On success it copies the returned player state into
 * ServerInterface.PlayerState and collects the returned present states into a new list. The
 * success event carries the shared player state and that list; the failure event carries the
 * status code.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Belletra;

public class ServerSendMessage
{
    public ServerSendMessage()
    {
    }

    public static IEnumerator Process(string friendId, ServerMessageEntry.MessageType messageType, bool evocationPlayer, bool talkSend)
    {
        NetServerSendMessage net = new NetServerSendMessage(friendId, messageType, evocationPlayer, talkSend);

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
            // CopyTo keeps the shared instance, so existing references to
            // ServerInterface.PlayerState see the update.
            resultPlayerState.CopyTo(playerState);
			
            int presentCount = net.resultPresentStates;
            // Capacity is set to the reported count so the list is sized once; zero presents gives
            // an empty list, not null.
            List<ServerPresentState> resultPresentList = new List<ServerPresentState>(presentCount);
			
            for (int i = 0; i < presentCount; ++i)
            {
                ServerPresentState presentState = net.GetResultPresentState(i);
                resultPresentList.Add(presentState);
            }
			
            // イベント通知
            EventDispatch.GenerateEvent(SuccessEvent, playerState, resultPresentList);
        }
        else
        {
            // イベント通知
            EventDispatch.GenerateEvent(FailEvent, net.resultStCd);
        }
    }

    private const string SuccessEvent = "ServerSendMessage_Succeeded";
    private const string FailEvent = "ServerSendMessage_Failed";
}
