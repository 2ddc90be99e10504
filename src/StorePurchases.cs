using System;

/// <summary>
/// Buys the store's entries with the player's red star rings. An entry they cover is bought at
/// once, and the buyer's own server call spends them; for one they do not cover, the player is
/// told so and offered the red star ring store. Each request ends with the event
/// OnStorePurchaseCompleted (entry, result).
/// </summary>
public class StorePurchases
{
	/// <summary>
	/// What a request does when the player has too little currency.
	/// </summary>
	public enum LowCurrencyResponse
	{
		PurchaseCurrencyAndItem,	// offer to buy the currency first
	}

	public enum Result
	{
		Success,
		Failed,		// too little currency; the player went to buy some
		Canceled,	// too little currency; the player declined to buy some
	}

	/// <summary>
	/// Buys the group's item. When the currency is short, onPurchaseCurrency runs if the player
	/// goes to buy more and onCancel if not.
	/// </summary>
	public static void RequestPurchase(StoreContent.emGroup group, int itemId, LowCurrencyResponse lowCurrencyResponse, Action onPurchaseCurrency, Action onCancel)
	{
		StoreContent.StoreEntry entry = StoreContent.GetStoreEntryByStoreId(group, itemId);
		if (entry.numCost <= RingStorage.StarRingsFree + RingStorage.StarRingsBuy)
		{
			EventDispatch.GenerateEvent("OnStorePurchaseCompleted", entry, Result.Success);
			return;
		}
		PopupMessage popup = ShowNotEnoughDialog();
		popup.TriggerOkButton = () =>
		{
			onPurchaseCurrency();
			MenuStack.MoveToRedStarRingPurchasePage(false);
			EventDispatch.GenerateEvent("OnStorePurchaseCompleted", entry, Result.Failed);
		};
		popup.TriggerBackButton = popup.TriggerCloseButton = () =>
		{
			onCancel();
			EventDispatch.GenerateEvent("OnStorePurchaseCompleted", entry, Result.Canceled);
		};
	}

	/// <summary>
	/// Tells the player their red star rings do not cover the entry, and offers the red star ring
	/// store.
	/// </summary>
	public static void DisplayNotEnoughDialog(StoreContent.StoreEntry entry)
	{
		ShowNotEnoughDialog();
	}

	private static PopupMessage ShowNotEnoughDialog()
	{
		PopupMessage popup = PopupBase.Create<PopupMessage>(DialogStack.Type.MessagePopup) as PopupMessage;
		popup.SetAcceptCancelContent(LanguageStrings.First.GetString("STORE_NOT_ENOUGH_RSR"));
		popup.TriggerOkButton = () => MenuStack.MoveToRedStarRingPurchasePage(false);
		return popup;
	}
}
