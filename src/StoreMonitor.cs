using UnityEngine;

/// <summary>
/// Watches the store for the entry beside it (StorePopulator): while shown, the entry is filled
/// again when the server's ring item list comes in and when a purchase ends.
/// </summary>
public class StoreMonitor : MonoBehaviour
{
	private void OnEnable()
	{
		EventDispatch.RegisterInterest("GetRingItemList_Succeeded", this);
		EventDispatch.RegisterInterest("OnStorePurchaseCompleted", this);
	}

	private void OnDisable()
	{
		EventDispatch.UnregisterInterest("GetRingItemList_Succeeded", this);
		EventDispatch.UnregisterInterest("OnStorePurchaseCompleted", this);
	}

	private void Event_GetRingItemList_Succeeded(System.Collections.Generic.List<ServerRingItemState> ringItemList)
	{
		GetComponent<StorePopulator>().Populate();
	}

	private void Event_OnStorePurchaseCompleted(StoreContent.StoreEntry entry, StorePurchases.Result result)
	{
		GetComponent<StorePopulator>().Populate();
	}
}
