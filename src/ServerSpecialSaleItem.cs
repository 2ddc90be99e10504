/// <summary>
/// An item the store sells at a special price for a while.
/// </summary>
public class ServerSpecialSaleItem
{
	public void CopyTo( ServerSpecialSaleItem to )
	{
	}
}
