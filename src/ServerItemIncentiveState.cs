/// <summary>
/// A reward for inviting friends: a number of one item, given once that many friends are invited.
/// </summary>
public class ServerItemIncentiveState
{
	public int m_itemId;
	public int m_num;
	public int m_inviteNum;						// invited friends needed
	public int m_additionalInfo1;
	public int m_additionalInfo2;				// for a chao, its level
}
