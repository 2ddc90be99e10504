using System.Collections.Generic;

/// <summary>
/// The store's entries, one for each group and item, each with what buying it costs in red star
/// rings. A chao power-up's cost is the one the server's power-up data gives for that chao.
/// </summary>
public class StoreContent
{
	public enum emGroup
	{
		ChaoPowerUp,		// item: the chao's id
		RSRChaoRoulette,	// a spin of the chao roulette paid in red star rings
	}

	public class StoreEntry
	{
		public emGroup group;
		public int itemId;
		public int numCost;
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
	/// The entry of the group's item, the same one each time, its cost brought up to date.
	/// </summary>
	public static StoreEntry GetStoreEntryByStoreId(emGroup group, int itemId)
	{
		StoreEntry entry = s_entries.Find(e => e.group == group && e.itemId == itemId);
		if (entry == null)
		{
			entry = new StoreEntry();
			entry.group = group;
			entry.itemId = itemId;
			s_entries.Add(entry);
		}
		if (group == emGroup.ChaoPowerUp)
		{
			ServerChaoPowerUpState state = ServerInterface.ChaoPowerUpList.Find(s => s.chaoId == itemId);
			entry.numCost = (state != null) ? state.numCostRedstar : 0;
		}
		return entry;
	}
}
