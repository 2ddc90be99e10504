/*
 * Fills the roulette's free-token badge and spin cost label one frame after the object is enabled,
 * reading the wheel options from the server state.
 */
using UnityEngine;
using System.Collections;

public class DailyRewardNotification : MonoBehaviour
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
		yield return null;

		if (m_rouletteFreeToken != null)
		{
			// Any positive free count is shown as text on the badge; zero or less disables it.
			int token = ServerInterface.WheelOptions.GetFreeNum();	// RSRホイールのキャンペーン対応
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
			// Holding any roulette token makes the shown cost 0; otherwise the wheel's spin cost
			// is shown, as the RSR cost type.
			int cost = (ServerInterface.WheelOptions.m_numRouletteToken > 0) ? 0 : ServerInterface.WheelOptions.m_spinCost;
			ServerCampaignData campaignData = null;
			if ((campaignData != null) && campaignData.InSession())
			{
				cost = campaignData.iContent;
			}

			m_rouletteCost.SetContent(cost, MenuCost.Type.RSR);
		}
	}
}
