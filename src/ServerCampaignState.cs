using System.Collections.Generic;
using Belletra;

/// <summary>
/// The campaigns the server runs, one for each kind and id it is for.
/// </summary>
public class ServerCampaignState
{
	private List<ServerCampaignData> m_list = new List<ServerCampaignData>();

	/// <summary>
	/// A campaign of a kind and id already held replaces it.
	/// </summary>
	public void RegistCampaign( ServerCampaignData data )
	{
		m_list.RemoveAll( held => held.campaignType == data.campaignType && held.iTargetId == data.iTargetId );
		m_list.Add( data );
	}

	/// <summary>
	/// The first campaign held of the kind, in its period or not; null when none is held.
	/// </summary>
	public ServerCampaignData GetCampaign( Constants.Campaign.emType type )
	{
		return m_list.Find( held => held.campaignType == (int)type );
	}

	/// <summary>
	/// The first campaign of the kind in its period; null when none is.
	/// </summary>
	public ServerCampaignData GetCampaignInSession( Constants.Campaign.emType type )
	{
		return m_list.Find( held => held.campaignType == (int)type && held.InSession() );
	}

	/// <summary>
	/// The campaign of the kind for the id, when it is in its period; else null.
	/// </summary>
	public ServerCampaignData GetCampaignInSession( Constants.Campaign.emType type, int id )
	{
		return m_list.Find( held => held.campaignType == (int)type && held.iTargetId == id && held.InSession() );
	}

	/// <summary>
	/// The first campaign of any kind for the id that is in its period; null when none is.
	/// </summary>
	public ServerCampaignData GetCampaignInSession( int id )
	{
		return m_list.Find( held => held.iTargetId == id && held.InSession() );
	}

	/// <summary>
	/// The campaigns held for the id, in their period or not.
	/// </summary>
	public int CampaignCount( int id )
	{
		return m_list.FindAll( held => held.iTargetId == id ).Count;
	}

	/// <summary>
	/// The index-th campaign held for the id (as CampaignCount counts them), when it is in its
	/// period; else null.
	/// </summary>
	public ServerCampaignData GetCampaignInSession( int id, int index )
	{
		List<ServerCampaignData> held = m_list.FindAll( campaign => campaign.iTargetId == id );
		return ( index < held.Count && held[index].InSession() ) ? held[index] : null;
	}

	/// <summary>
	/// Whether a campaign of the kind is in its period.
	/// </summary>
	public bool InSession( Constants.Campaign.emType type )
	{
		return GetCampaignInSession( type ) != null;
	}

	/// <summary>
	/// Whether a campaign of the kind for the id is in its period.
	/// </summary>
	public bool InSession( Constants.Campaign.emType type, int id )
	{
		return GetCampaignInSession( type, id ) != null;
	}
}
