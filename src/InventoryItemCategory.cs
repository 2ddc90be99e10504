/// <summary>
/// The kinds of things the player holds, by the type part of their ids (see Constants.MakeId).
/// </summary>
public enum InventoryItemCategory
{
	character	= 30,
}
