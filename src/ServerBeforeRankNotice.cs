/*
 * Coroutine that sends the NetServerBeforeRankNotice request and waits for it one frame at a time.
 * On success it raises ServerBeforeRankNotice_Succeeded with no data; on failure it raises
 * ServerBeforeRankNotice_Failed with the result status code. No reply data is stored.
 */
using System.Collections;
using System.Collections.Generic;
using Belletra;

//順位変更通知取得
public class ServerBeforeRankNotice
{
    public ServerBeforeRankNotice()
    {
    }

    public static IEnumerator Process()
    {
        NetServerBeforeRankNotice net = new NetServerBeforeRankNotice();

        net.Request();

        // Because this is an iterator, nothing runs, not even Request, unless the caller drives it
        // as a coroutine.
        while (net.IsExecuting())
        {
            yield return null;
        }

        if (net.IsSucceeded())
        {
            //イベント通知
            EventDispatch.GenerateEvent(SuccessEvent);
        }
        else
        {
            EventDispatch.GenerateEvent(FailEvent, net.resultStCd);
        }

    }

    private const string SuccessEvent = "ServerBeforeRankNotice_Succeeded";
    private const string FailEvent = "ServerBeforeRankNotice_Failed";
}
