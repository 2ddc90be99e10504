/// <summary>
/// One friend of the player on the social platform.
/// </summary>
public class ServerFriendEntry
{
	public string m_hspId;
	public string m_name;
}
