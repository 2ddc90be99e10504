/// <summary>
/// One campaign the server runs: its kind, what it gives, the id it is for (a character, for
/// example; 0 when it is for none) and its period in seconds since 1970, the end not included.
/// </summary>
public class ServerCampaignData
{
	public int campaignType;
	public int iContent;
	public int iTargetId;
	public long beginDate;
	public long endDate;

	/// <summary>
	/// Whether the server's time now lies in the campaign's period.
	/// </summary>
	public bool InSession()
	{
		return Belletra.Utility.IsServerTimeWithinPeriod( beginDate, endDate );
	}
}
