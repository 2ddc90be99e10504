/*
 * Coroutine that reports one finished tutorial to the server. The id is marked complete in
 * ServerInterface.TutorialState only after the server accepts it. On failure the local state is
 * left unchanged and the status code is sent.
 */
using System.Collections;
using System.Collections.Generic;
using Belletra;

//クライアントでチュートリアル進捗達成をサーバに通知する
public class ServerSetTutorialComplete
{
    public ServerSetTutorialComplete()
    {}

    public static IEnumerator Process(int tutorialId)
    {
        NetServerSetTutorialComplete net = new NetServerSetTutorialComplete(tutorialId);

        net.Request();

        while (net.IsExecuting())
        {
            yield return null;
        }

        if (net.IsSucceeded())
        {
            //受信結果を反映
            ServerTutorialState tutorialState = ServerInterface.TutorialState;
            // Uses the id stored on the request object, which was built from tutorialId.
            tutorialState.Complete(net.paramTutorialId);

            //イベント通知
            EventDispatch.GenerateEvent(SuccessEvent);
        }
        else
        {
            EventDispatch.GenerateEvent(FailEvent, net.resultStCd);
        }
    }

    private const string SuccessEvent = "ServerSetTutorialComplete_Succeeded";
    private const string FailEvent = "ServerSetTutorialComplete_Failed";
}
