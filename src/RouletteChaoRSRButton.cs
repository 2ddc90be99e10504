using Belletra;

/// <summary>
/// チャオ抽選ボタン(RSR用)クラス
/// </summary>
public class RouletteChaoRSRButton : RouletteChaoButton 
{
	/// <summary>
	/// 通常抽選回数デフォルト値
	/// </summary>
	protected override int defaultSpinCost
	{
		get
		{
			// Spin cost comes straight from the RSR wheel options each time it is read, so it
			// follows the latest server data.
			return ServerInterface.ChaoWheelOptionsRSR.Cost;
		}
	}

	/// <summary>
	/// キャンペーンデータ
	/// </summary>
	protected override ServerCampaignData campaignData
	{
		get
		{
			return ServerInterface.CampaignState.GetCampaign(Constants.Campaign.emType.RSRChaoRouletteCost);
		}
	}

	/// <summary>
	/// キャンペーン文言
	/// </summary>
	protected override string campaignText
	{
		get
		{
			// The sale text is a notice message.
			return ServerInterface.NoticeMessage.GetMessage(ServerNoticeMessage.CHAO_SPIN_RSR_BADGE_MESSAGE_ID);
		}
	}
}
