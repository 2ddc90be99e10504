/// <summary>
/// Settings the server gives at login.
/// </summary>
public class ServerSettingState
{
	public long m_energyRefreshTime;						// seconds for one energy to come back
	public ServerItemState m_invitBaseIncentive = new ServerItemState();	// reward for an invitation
	public ServerItemState m_rentalBaseIncentive = new ServerItemState();	// reward for a chao rental
	public bool m_isBeforeRank;								// a change of last week's rank is to be shown

	public bool CheckBeforeRank()
	{
		return m_isBeforeRank;
	}

	/// <summary>Last week's rank has been shown.</summary>
	public void ClearBeforeRank()
	{
		m_isBeforeRank = false;
	}
}
