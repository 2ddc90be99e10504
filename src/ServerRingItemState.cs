/// <summary>
/// An item that the player can buy with rings.
/// </summary>
public class ServerRingItemState
{
}
