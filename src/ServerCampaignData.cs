/// <summary>
/// One campaign the server runs: its kind and what it gives.
/// </summary>
public class ServerCampaignData
{
	public int campaignType;
	public int iContent;
}
