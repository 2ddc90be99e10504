/// <summary>
/// A message from the game's operator.
/// </summary>
public class ServerOperatorMessageEntry
{
	public int m_messageId;
	public string m_title;
	public string m_content;
	public long m_expireTime;					// server time when the message lapses
}
