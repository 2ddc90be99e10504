/// <summary>
/// An item the store sells at a special price for a while.
/// </summary>
public class ServerSpecialSaleItem
{
	public int m_storeItemId;
	public int m_itemId;
	public int m_numItem;

	public void CopyTo( ServerSpecialSaleItem to )
	{
		to.m_storeItemId	= m_storeItemId;
		to.m_itemId			= m_itemId;
		to.m_numItem		= m_numItem;
	}
}
