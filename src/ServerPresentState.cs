/// <summary>
/// A present waiting for the player: a number of one item.
/// </summary>
public class ServerPresentState
{
	public int m_itemId;
	public int m_num;
	public int m_additionalInfo1;				// for a lent chao, the hours it is lent for
	public int m_additionalInfo2;				// for a chao, its level
}
