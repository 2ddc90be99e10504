/// <summary>
/// One friend of the player on the social platform.
/// </summary>
public class ServerFriendEntry
{
	/// <summary>
	/// What the player has done for the friend; the server gives it as this number.
	/// </summary>
	[System.Flags]
	public enum FriendStateFlags
	{
		None			= 0,
		RequestedEnergy	= 1,
		Invited			= 2,
	}

	public string m_hspId;
	public string m_name;
	public string m_url;						// the friend's picture
	public FriendStateFlags m_stateFlags;
}
