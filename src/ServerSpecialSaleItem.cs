/// <summary>
/// An item the store sells at a special price for a while: the store's id for it, the item and how
/// many, the bonus in percent and as a number, and the price as the platform writes it.
/// </summary>
public class ServerSpecialSaleItem
{
	public int m_storeItemId;
	public int m_itemId;
	public int m_numItem;
	public int m_AddPerValue;
	public int m_bonusRate;
	public string m_priceDisp = string.Empty;

	public void CopyTo( ServerSpecialSaleItem to )
	{
		to.m_storeItemId	= m_storeItemId;
		to.m_itemId			= m_itemId;
		to.m_numItem		= m_numItem;
		to.m_AddPerValue	= m_AddPerValue;
		to.m_bonusRate		= m_bonusRate;
		to.m_priceDisp		= m_priceDisp;
	}
}
