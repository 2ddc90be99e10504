// Stand-in for the social-platform SDK's HSPAchievement: one achievement of the game. The stand-in
// loads no achievements, so none is ever made.
using System.Collections.Generic;

public class HSPAchievement
{
	public interface HSPLoadAchievementsCB
	{
		void OnAchievementsLoad( List<HSPAchievement> achievements, int totalScore, int totalCount,
			int totalAchievedScore, int totalAchievedCount, HSPResult result );
	}

	private HSPAchievement()
	{
	}

	public string GetAchievementID()
	{
		return "";
	}

	public string GetTitle()
	{
		return "";
	}

	public string GetDetail()
	{
		return "";
	}

	public int GetScore()
	{
		return 0;
	}

	public string GetAchievedIconURL()
	{
		return "";
	}

	public string GetUnachievedIconURL()
	{
		return "";
	}

	public bool IsAchieved()
	{
		return false;
	}
}
