using System.Collections.Generic;

/// <summary>
/// The campaigns the server runs, one for each kind.
/// </summary>
public class ServerCampaignState
{
	private Dictionary<int, ServerCampaignData> m_dic = new Dictionary<int, ServerCampaignData>();

	/// <summary>
	/// A campaign of a kind already held replaces it.
	/// </summary>
	public void RegistCampaign( ServerCampaignData data )
	{
		m_dic[data.campaignType] = data;
	}
}
