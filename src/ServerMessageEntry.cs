/// <summary>
/// A message from a friend.
/// </summary>
public class ServerMessageEntry
{
	/// <summary>
	/// What the message does; the server gives it as this number.
	/// </summary>
	public enum MessageType
	{
		SendEnergy			= 0,
		ReturnSendEnergy	= 1,
		RequestEnergy		= 2,
		ReturnRequestEnergy	= 3,
		LendChao			= 4,
		SendMessage			= 5,
		Default				= 6,
	}
}
