/// <summary>
/// A reward for inviting friends: a number of one item.
/// </summary>
public class ServerItemIncentiveState
{
	public int m_itemId;
	public int m_num;
}
