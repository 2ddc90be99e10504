/// <summary>
/// One friend who plays the game.
/// </summary>
public class ServerGameFriendEntry
{
	public string m_hspId;
	public string m_name;
	public string m_url;								// the friend's picture
	public ServerFriendEntry.FriendStateFlags m_stateFlags;
	public long m_expireTime;							// server time when a request for energy lapses
	public bool m_comebackFlg;							// back after a long absence

	public bool IsRequestedEnergy()
	{
		return ( m_stateFlags & ServerFriendEntry.FriendStateFlags.RequestedEnergy ) != 0;
	}

	public bool IsComeback()
	{
		return m_comebackFlg;
	}
}
