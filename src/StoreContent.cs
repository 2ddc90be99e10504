using System.Collections.Generic;

/// <summary>
/// The store's entries, one for each group and item, each with its payment method and cost. The
/// entries of the server's lists are brought up to date at each look-up: an item bought with rings
/// costs the ring item list's price, a chao power-up the power-up data's red star rings, and the
/// special sale is the item of the last results reply. The wheels, the run and the continue are
/// priced by their callers, which read the wheel costs, the items chosen for the run and the
/// continue cost and set the entry's numCost before they ask for the purchase.
/// </summary>
public class StoreContent
{
	public enum emGroup
	{
		Illegal = -1,		// no group: nothing requested
		Modifiers,			// item: the item's id, bought with rings for a run
		PrePlayGame,		// the free step before a run is bought
		PlayGame,			// the items chosen for a run, in rings
		CharacterUpgrade,	// item: the character's id, a level bought with red star rings
		Continue,			// a continue after a fall, in red star rings
		Roulette,			// a spin of the item roulette, in red star rings
		ChaoWheel,			// a spin of the chao roulette, in rings
		ChaoWheelRSR,		// a spin of the chao roulette paid in red star rings
		ChaoPowerUp,		// item: the chao's id, in red star rings
		SpecialSale,		// item: the sale's store item id, paid with money
	}

	public enum emPaymentMethod
	{
		Free,
		Ring,
		RedStarRing,
		Money,				// through the platform's payment
	}

	public class StoreEntry
	{
		public emGroup group;
		public int itemId;
		public int numCost;
		public emPaymentMethod paymentMethod;
		public int storeItemId;		// what the server and the platform know the entry by
		public int numAward;		// how many of the item the entry gives
		public int addPerValue;		// the campaign's extra, in percent
		public string titleLabelName = string.Empty;	// the string id of the entry's name
		public string costText = string.Empty;			// the price as the platform writes it

		public StoreEntry()
		{
		}

		/// <summary>
		/// An entry of the group, paid as the group is paid.
		/// </summary>
		public StoreEntry(emGroup group)
		{
			this.group = group;
			paymentMethod = GetPaymentMethod(group);
		}
	}

	private static readonly List<StoreEntry> s_entries = new List<StoreEntry>();

	/// <summary>
	/// The group's entry for no item in particular.
	/// </summary>
	public static StoreEntry GetStoreEntry(emGroup group)
	{
		return GetStoreEntryByStoreId(group, 0);
	}

	/// <summary>
	/// The entry of the group's item, the same one each time, brought up to date from the server's
	/// lists.
	/// </summary>
	public static StoreEntry GetStoreEntryByStoreId(emGroup group, int itemId)
	{
		StoreEntry entry = s_entries.Find(e => e.group == group && e.itemId == itemId);
		if (entry == null)
		{
			entry = new StoreEntry(group);
			entry.itemId = itemId;
			entry.storeItemId = itemId;
			entry.numAward = 1;
			entry.titleLabelName = "ITEM_" + itemId;
			s_entries.Add(entry);
		}
		switch (group)
		{
		case emGroup.Modifiers:
			ServerRingItemState item = ServerInterface.RingItemList.Find(s => s.m_itemId == itemId);
			entry.numCost = (item != null) ? item.m_cost : 0;
			break;
		case emGroup.ChaoPowerUp:
			ServerChaoPowerUpState state = ServerInterface.ChaoPowerUpList.Find(s => s.chaoId == itemId);
			entry.numCost = (state != null) ? state.numCostRedstar : 0;
			break;
		case emGroup.SpecialSale:
			ServerSpecialSaleItem sale = ServerInterface.SpecialSaleItem;
			if (sale.m_storeItemId == itemId)
			{
				entry.titleLabelName = "ITEM_" + sale.m_itemId;
				entry.numAward = sale.m_numItem;
				entry.addPerValue = sale.m_AddPerValue;
				entry.costText = sale.m_priceDisp;
			}
			break;
		}
		return entry;
	}

	/// <summary>
	/// How the group's entries are paid.
	/// </summary>
	public static emPaymentMethod GetPaymentMethod(emGroup group)
	{
		switch (group)
		{
		case emGroup.Modifiers:
		case emGroup.PlayGame:
		case emGroup.ChaoWheel:
			return emPaymentMethod.Ring;
		case emGroup.CharacterUpgrade:
		case emGroup.Continue:
		case emGroup.Roulette:
		case emGroup.ChaoWheelRSR:
		case emGroup.ChaoPowerUp:
			return emPaymentMethod.RedStarRing;
		case emGroup.SpecialSale:
			return emPaymentMethod.Money;
		default:
			return emPaymentMethod.Free;
		}
	}
}
