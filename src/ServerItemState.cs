/// <summary>
/// A number of one item: held by the player, paid, or given.
/// </summary>
public class ServerItemState
{
	public int m_itemId;
	public int m_num;
}
