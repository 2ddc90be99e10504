/*
 * Fills the chao roulette's free-token badge and ring cost label one frame after the object is
 * enabled. It reads the wheel options from the server state, and any running chao roulette cost
 * campaign.
 */
using UnityEngine;
using System.Collections;

public class ChaoRewardNotification : MonoBehaviour
{
	[SerializeField]
	private MenuBadge m_rouletteFreeToken;

	[SerializeField]
	private MenuCost m_rouletteCost;
	
	void OnEnable()
	{
		StartCoroutine(DoEnable());
	}
	
	IEnumerator DoEnable()
	{
		// Defers the update by one frame after enabling.
		yield return null;

		if (m_rouletteFreeToken != null)
		{
			int cost = 10;
			// Integer division: 25 special eggs give 2 tokens, and fewer than 10 give 0, which
			// hides the badge.
			int token = ServerInterface.ChaoWheelOptions.NumSpecialEggs / cost;
			if (token > 0)
			{
				m_rouletteFreeToken.SetText(token.ToString());
				m_rouletteFreeToken.enabled = true;
			}
			else
				m_rouletteFreeToken.enabled = false;
		}

		if (m_rouletteCost != null)
		{
			int cost = ServerInterface.ChaoWheelOptions.Cost;
			ServerCampaignData campaignData = ServerInterface.CampaignState.GetCampaign(Belletra.Constants.Campaign.emType.ChaoRouletteCost);
			// A campaign in session replaces the wheel's cost with its content value.
			if ((campaignData != null) && campaignData.InSession())
			{
				cost = campaignData.iContent;
			}
			m_rouletteCost.SetContent(cost, MenuCost.Type.Ring);
		}
	}
}
