/// <summary>
/// One player's line in a ranking.
/// </summary>
public class ServerLeaderboardEntry
{
	public string m_hspId;
	public string m_name;
	public string m_url;						// the player's picture
	public int m_score;
	public int m_grade;							// rank; 0 or less is unranked
	public int m_gradeChanged;					// places the player's last score rose by
	public bool m_isFromOutofRank;				// the last score brought the player into the ranking
	public int m_rankIncentiveItemId;			// reward for the rank
	public int m_rankIncentiveItemNum;
	public bool m_energyFlg;					// the player has sent this one energy
	public bool m_comebackFlg;					// a friend back after a long absence
	public int m_userData;						// the screen's own value for the line

	public bool IsSentEnergy()
	{
		return m_energyFlg;
	}

	public bool IsComeback()
	{
		return m_comebackFlg;
	}

	public void CopyTo( ServerLeaderboardEntry to )
	{
		to.m_hspId					= m_hspId;
		to.m_name					= m_name;
		to.m_url					= m_url;
		to.m_score					= m_score;
		to.m_grade					= m_grade;
		to.m_gradeChanged			= m_gradeChanged;
		to.m_isFromOutofRank		= m_isFromOutofRank;
		to.m_rankIncentiveItemId	= m_rankIncentiveItemId;
		to.m_rankIncentiveItemNum	= m_rankIncentiveItemNum;
		to.m_energyFlg				= m_energyFlg;
		to.m_comebackFlg			= m_comebackFlg;
	}
}
