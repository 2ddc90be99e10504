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

	/// <summary>
	/// What the player does with a message; the server takes it as this number.
	/// </summary>
	public enum MessageState
	{
		Used	= 1,							// claimed: its present goes to the player
	}

	public int m_messageId;
	public MessageType m_messageType;
	public string m_fromId;
	public string m_name;
	public string m_url;						// the sender's picture
	public long m_expireTime;					// server time when the message lapses
	public long m_serverTime;					// server time the message was sent at
	public bool m_periodIncentive;				// sent in a period that adds rings to the energy
	public ServerPresentState m_presentState = new ServerPresentState();

	public bool IsPeriodIncentive()
	{
		return m_periodIncentive;
	}
}
