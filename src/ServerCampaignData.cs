/// <summary>
/// One campaign the server runs: its kind.
/// </summary>
public class ServerCampaignData
{
	public int campaignType;
}
