/// <summary>
/// The store's state as its pages show it.
/// </summary>
public class StoreUtils
{
	/// <summary>
	/// What the entry costs in its currency.
	/// </summary>
	public static int GetItemCost(StoreContent.StoreEntry entry)
	{
		return entry.numCost;
	}

	/// <summary>
	/// The store is not ready while the server's ring item list has not come in.
	/// </summary>
	public static bool IsStorePreparing()
	{
		return ServerInterface.RingItemList.Count == 0;
	}

	/// <summary>
	/// The store is busy while a purchase waits on the server or the payment.
	/// </summary>
	public static bool IsStoreActive()
	{
		return StorePurchases.IsPurchaseInProgress();
	}
}
