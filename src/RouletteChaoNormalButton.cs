/*
 * Spin button for the normal wheel: its cost comes from the normal options, its campaign from the
 * normal roulette cost campaign, and its badge text from a server notice.
 */
using UnityEngine;
using Belletra;

/// <summary>
/// 通常ボタン.
/// </summary>
public class RouletteChaoNormalButton : RouletteChaoButton
{
	override protected int defaultSpinCost
	{
		get{
			return ServerInterface.ChaoWheelOptions.Cost;
		}
	}

	override protected ServerCampaignData campaignData
	{
		get{
			return ServerInterface.CampaignState.GetCampaign( Constants.Campaign.emType.ChaoRouletteCost );
		}
	}

	override protected string campaignText
	{
		get{
			return ServerInterface.NoticeMessage.GetMessage(ServerNoticeMessage.CHAO_SPIN_NORMAL_BADGE_MESSAGE_ID);
		}
	}
}
