using UnityEngine;

/// <summary>
/// The tap on a store entry (the object StorePopulator fills): while enabled, it buys the entry of
/// its group and id.
/// </summary>
public class StoreTriggers : MonoBehaviour
{
	public bool Enabled { get; set; }
	public StoreContent.emGroup EntryStoreGroup { get; set; }
	public int EntryStoreId { get; set; }

	private void OnClick()
	{
		if (Enabled)
		{
			StorePurchases.RequestPurchase(EntryStoreGroup, EntryStoreId, StorePurchases.LowCurrencyResponse.PurchaseCurrencyAndItem);
		}
	}
}
