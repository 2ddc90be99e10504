/*
 * Coroutine that requests the server's data version and reports only success or failure, passing
 * the status code on failure. No reply data is stored or sent. The event names use
 * ServerGetVersionData rather than the class name, so listeners must register those names.
 */
using System.Collections;
using System.Collections.Generic;
using Belletra;

//サーバーのデータバージョンを取得する
public class ServerVersionData
{
    public ServerVersionData()
    {}

    public static IEnumerator Process()
    {
        NetServerGetVersionData net = new NetServerGetVersionData();

        net.Request();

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

    private const string SuccessEvent = "ServerGetVersionData_Succeeded";
    private const string FailEvent = "ServerGetVersionData_Failed";
}
