using System;

/// <summary>
/// Buys the store's entries, each as its payment method asks. A free entry is bought at once. An
/// entry paid with rings or red star rings is bought when the player holds enough; the buyer's own
/// server call spends them, except for a character upgrade, whose request (ServerUpgradeCharacter)
/// is sent from here and the purchase ends with its reply. For an entry the player cannot cover,
/// the player is told so and offered the store of that currency. An entry paid with money is
/// prepared with the server (ServerPreparePurchase) and paid through the platform's payment.
/// Each request ends with the event OnStorePurchaseCompleted (entry, result).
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
		Failed,		// too little currency and the player went to buy some, or the server or the payment refused
		Canceled,	// too little currency; the player declined to buy some
	}

	// The listener of the replies that end a purchase under way.
	private static readonly StorePurchases s_listener = new StorePurchases();
	private static readonly string[] s_interests = new string[]
	{
		"ServerUpgradeCharacter_Succeeded",
		"ServerUpgradeCharacter_Failed",
		"ServerPreparePurchase_Succeeded",
		"ServerPreparePurchase_Failed",
		"PaymentSuccess",
		"PaymentFailed",
	};

	private static StoreContent.StoreEntry s_entryInProgress = null;

	/// <summary>
	/// Whether a purchase waits on the server or the payment.
	/// </summary>
	public static bool IsPurchaseInProgress()
	{
		return s_entryInProgress != null;
	}

	/// <summary>
	/// Buys the group's item.
	/// </summary>
	public static void RequestPurchase(StoreContent.emGroup group, int itemId, LowCurrencyResponse lowCurrencyResponse)
	{
		RequestPurchase(group, itemId, lowCurrencyResponse, null, null);
	}

	/// <summary>
	/// Buys the group's item. When the currency is short, onPurchaseCurrency runs if the player
	/// goes to buy more and onCancel if not.
	/// </summary>
	public static void RequestPurchase(StoreContent.emGroup group, int itemId, LowCurrencyResponse lowCurrencyResponse, Action onPurchaseCurrency, Action onCancel)
	{
		RequestPurchase(StoreContent.GetStoreEntryByStoreId(group, itemId), lowCurrencyResponse, onPurchaseCurrency, onCancel);
	}

	/// <summary>
	/// Buys the entry.
	/// </summary>
	public static void RequestPurchase(StoreContent.StoreEntry entry, LowCurrencyResponse lowCurrencyResponse)
	{
		RequestPurchase(entry, lowCurrencyResponse, null, null);
	}

	private static void RequestPurchase(StoreContent.StoreEntry entry, LowCurrencyResponse lowCurrencyResponse, Action onPurchaseCurrency, Action onCancel)
	{
		switch (entry.paymentMethod)
		{
		case StoreContent.emPaymentMethod.Free:
			Complete(entry, Result.Success);
			return;
		case StoreContent.emPaymentMethod.Money:
			Begin(entry);
			EventDispatch.GenerateEvent("ServerPreparePurchase", entry.storeItemId);
			return;
		}
		if (StoreUtils.GetItemCost(entry) > GetHeld(entry.paymentMethod))
		{
			PopupMessage popup = ShowNotEnoughDialog(entry);
			popup.TriggerOkButton = () =>
			{
				if (onPurchaseCurrency != null)
				{
					onPurchaseCurrency();
				}
				MoveToCurrencyPage(entry);
				Complete(entry, Result.Failed);
			};
			popup.TriggerBackButton = popup.TriggerCloseButton = () =>
			{
				if (onCancel != null)
				{
					onCancel();
				}
				Complete(entry, Result.Canceled);
			};
			return;
		}
		if (entry.group == StoreContent.emGroup.CharacterUpgrade)
		{
			RequestUpgradeCharacter(entry);
			return;
		}
		Complete(entry, Result.Success);
	}

	/// <summary>
	/// Tells the player they hold too little of the entry's currency, and offers the store of it.
	/// </summary>
	public static void DisplayNotEnoughDialog(StoreContent.StoreEntry entry)
	{
		ShowNotEnoughDialog(entry);
	}

	private static PopupMessage ShowNotEnoughDialog(StoreContent.StoreEntry entry)
	{
		bool rings = (entry.paymentMethod == StoreContent.emPaymentMethod.Ring);
		PopupMessage popup = PopupBase.Create<PopupMessage>(DialogStack.Type.MessagePopup);
		popup.SetAcceptCancelContent(LanguageStrings.First.GetString(rings ? "STORE_NOT_ENOUGH_RINGS" : "STORE_NOT_ENOUGH_RSR"));
		popup.TriggerOkButton = () => MoveToCurrencyPage(entry);
		return popup;
	}

	private static void MoveToCurrencyPage(StoreContent.StoreEntry entry)
	{
		if (entry.paymentMethod == StoreContent.emPaymentMethod.Ring)
		{
			MenuStack.MoveToRingPurchasePage(false);
		}
		else
		{
			MenuStack.MoveToRedStarRingPurchasePage(false);
		}
	}

	/// <summary>
	/// The rings or red star rings the player holds, free and bought.
	/// </summary>
	private static int GetHeld(StoreContent.emPaymentMethod paymentMethod)
	{
		if (paymentMethod == StoreContent.emPaymentMethod.Ring)
		{
			return RingStorage.BankedRingsFree + RingStorage.BankedRingsBuy;
		}
		return RingStorage.StarRingsFree + RingStorage.StarRingsBuy;
	}

	/// <summary>
	/// The upgrade takes the character from its level in the player's state (1 when the state does
	/// not list it) one level up: the request names the character and the first ability of the next
	/// level in the database, with its level. A character at its top level cannot be upgraded.
	/// </summary>
	private static void RequestUpgradeCharacter(StoreContent.StoreEntry entry)
	{
		int level = Math.Max(1, Belletra.DataMediator.GetOwnCharacterLevelByIndex(Belletra.Constants.GetIdIndex(entry.itemId)));
		Belletra.DbCharacterLevelInfo next = Belletra.DbManager.Instance.GetDbCtrCharacterLevel().GetDbCharacterLevelInfoById(entry.itemId, level + 1);
		if (next == null || next.abilityCount == 0)
		{
			Complete(entry, Result.Failed);
			return;
		}
		Begin(entry);
		EventDispatch.GenerateEvent("ServerUpgradeCharacter", entry.itemId, next.GetAbilityId(0), next.GetAbilityLevel(0));
	}

	private static void Begin(StoreContent.StoreEntry entry)
	{
		s_entryInProgress = entry;
		foreach (string interest in s_interests)
		{
			EventDispatch.RegisterInterest(interest, s_listener);
		}
	}

	private static void Complete(StoreContent.StoreEntry entry, Result result)
	{
		if (s_entryInProgress != null)
		{
			s_entryInProgress = null;
			foreach (string interest in s_interests)
			{
				EventDispatch.UnregisterInterest(interest, s_listener);
			}
		}
		EventDispatch.GenerateEvent("OnStorePurchaseCompleted", entry, result);
	}

	private void Event_ServerUpgradeCharacter_Succeeded(ServerPlayerState playerState)
	{
		Complete(s_entryInProgress, Result.Success);
	}

	private void Event_ServerUpgradeCharacter_Failed(ServerInterface.StatusCode statusCode)
	{
		Complete(s_entryInProgress, Result.Failed);
	}

	/// <summary>
	/// The server is ready for the money purchase: the platform takes the payment for the store
	/// item.
	/// </summary>
	private void Event_ServerPreparePurchase_Succeeded()
	{
		SocialPlatform.Purchase(s_entryInProgress.storeItemId.ToString());
	}

	private void Event_ServerPreparePurchase_Failed(ServerInterface.StatusCode statusCode)
	{
		Complete(s_entryInProgress, Result.Failed);
	}

	/// <summary>
	/// Paid: the player's state is fetched again for what the purchase gave.
	/// </summary>
	private void Event_PaymentSuccess()
	{
		Complete(s_entryInProgress, Result.Success);
		EventDispatch.GenerateEvent("ServerRetrievePlayerState");
	}

	private void Event_PaymentFailed(object product, PaymentErrorCode error)
	{
		Complete(s_entryInProgress, Result.Failed);
	}
}
