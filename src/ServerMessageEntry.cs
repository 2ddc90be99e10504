/// <summary>
/// A message from a friend.
/// </summary>
public class ServerMessageEntry
{
	/// <summary>
	/// What the message does; the server takes it as this number.
	/// </summary>
	public enum MessageType
	{
		SendEnergy	= 0,
	}
}
