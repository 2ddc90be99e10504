/// <summary>
/// A message from the game's operator.
/// </summary>
public class ServerOperatorMessageEntry
{
}
