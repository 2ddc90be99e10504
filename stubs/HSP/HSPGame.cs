// Stand-in for the social-platform SDK's HSPGame: a game's entry on the platform. The stand-in loads
// no games, so none is ever made.
using System.Collections.Generic;

public class HSPGame
{
	public interface HSPLoadGamesCB
	{
		void OnGamesLoad( List<HSPGame> games, HSPResult result );
	}

	private HSPGame()
	{
	}

	public int GetGameNo()
	{
		return 0;
	}

	public string GetGameID()
	{
		return "";
	}

	public string GetGameName()
	{
		return "";
	}

	public string GetGameIconURL()
	{
		return "";
	}

	public int GetStatusCode()
	{
		return 0;
	}

	public long GetAdminMemberNo()
	{
		return 0;
	}

	public string GetRedirectionURL()
	{
		return "";
	}

	public string GetBundleID()
	{
		return "";
	}

	public string GetCustomURL()
	{
		return "";
	}
}
