/// <summary>
/// An item that the player can buy with red star rings.
/// </summary>
public class ServerRedStarItemState
{
}
