/*
 * Login coroutine: it sends four identifiers and waits frame by frame. On success it records the
 * request parameters and the returned session id in ServerInterface.LoginState, then refreshes
 * settings, tutorial progress, campaigns and presents from the reply, and finally raises
 * ServerLogin_Succeeded with no arguments. On failure only the status code is sent and no shared
 * state is changed.
 */
using System.Collections;
using System.Collections.Generic;
using Belletra;

public class ServerLogin
{
    public ServerLogin()
    {
    }

    public static IEnumerator Process(string lineId, string altLineId, string lineAuthToken, string oldAltLineId)
    {
        NetServerLogin net = new NetServerLogin(lineId, altLineId, lineAuthToken, oldAltLineId);

        net.Request();

        while (net.IsExecuting())
        {
            yield return null;
        }

        if (net.IsSucceeded())
        {
            //引数情報を記録する
            ServerLoginState loginState = ServerInterface.LoginState;
            // These values are read back from the request object, not from the method arguments.
            loginState.m_lineId = net.paramLineId;
            loginState.m_altLineId = net.paramAltLineId;
            loginState.m_lineAuthToken = net.paramLineAuth;
            loginState.sessionId = net.resultSessionId;

            //追加情報
            ServerSettingState settingState = ServerInterface.SettingState;
            settingState.m_energyRefreshTime = net.resultEnergyRefreshTime;
            settingState.m_invitBaseIncentive = net.resultInviteBaseIncentive;
            settingState.m_rentalBaseIncentive = net.resultRentalBaseIncentive;
            settingState.m_isBeforeRank = net.resultIsBeforeRank;
            

            //プレイヤーのチュートリアル進捗条件
            ServerTutorialState tutorialState = ServerInterface.TutorialState;
            // Tutorial progress is cleared and rebuilt from the reply, so nothing from an earlier
            // login survives.
            tutorialState.Clear();
            for (int i = 0; i < net.resultNumTutorial; i++)
            {
                ServerTutorialData tutorialData = net.GetTutorialData(i);
                tutorialState.Add(tutorialData);
            }

            //キャンペーン情報
            ServerCampaignState campaignState = ServerInterface.CampaignState;
            int campaignNum = net.resultNumCampaign;
            // Unlike tutorials and presents, campaign state is not cleared first; each entry in
            // the reply is passed to RegistCampaign.
            for (int i = 0; i < campaignNum; i++)
            {
                ServerCampaignData campaignData = net.GetCampaignData(i);
				campaignState.RegistCampaign(campaignData);
			}
			
			// プレゼント情報
			List<ServerPresentState> presentList = ServerInterface.PresentList;
			// Presents are replaced wholesale; a reply with zero presents leaves an empty list.
			presentList.Clear();
			int presentNum = net.resultNumPresent;
			for (int i = 0; i < presentNum; ++i)
			{
				ServerPresentState presentData = net.GetPresentData(i);
				presentList.Add(presentData);
			}

            //イベント通知
            EventDispatch.GenerateEvent(SuccessEvent);
        }
        else
        {
            EventDispatch.GenerateEvent(FailEvent, net.resultStCd);
        }

    }
    
    private const string SuccessEvent = "ServerLogin_Succeeded";
    private const string FailEvent = "ServerLogin_Failed";
}
