/// <summary>
/// The bonus for playing the daily challenge a number of days in a row.
/// </summary>
public class ServerDailyChallengeIncentive
{
	public int m_numIncentiveCont;				// days in a row that earn it
	public int m_itemId;
	public int m_num;
}
