/// <summary>
/// An item that the player can buy with rings, and its price.
/// </summary>
public class ServerRingItemState
{
	public int m_itemId;
	public int m_cost;
}
