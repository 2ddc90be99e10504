/// <summary>
/// One friend who plays the game.
/// </summary>
public class ServerGameFriendEntry
{
}
