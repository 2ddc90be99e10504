// Stand-in for the social-platform SDK's HSPServiceProperties: names no server addresses, so the game
// keeps the addresses of its own setting.
public class HSPServiceProperties
{
	public enum HSPServerName
	{
		SERVER_SERVICE_GAME,
	}

	public interface HSPLoadServicePropertiesCB
	{
		void OnServicePropertiesLoad( HSPResult result );
	}

	public string GetServerAddress( HSPServerName server )
	{
		return "";
	}
}
