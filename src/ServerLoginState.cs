/// <summary>
/// Who the player logged in as, and the session the server gave.
/// </summary>
public class ServerLoginState
{
	public string m_lineId;
	public string m_altLineId;
	public string m_lineAuthToken;

	public string sessionId { get; set; }
}
