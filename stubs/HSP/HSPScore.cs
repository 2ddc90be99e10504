// Stand-in for the social-platform SDK's HSPScore: one score of a ranking. The stand-in's rankings
// hold no scores, so none is ever made.
public class HSPScore
{
	private HSPScore()
	{
	}

	public long GetScore()
	{
		return 0;
	}

	public int GetGrade()
	{
		return 0;
	}

	public int GetChangeGrade()
	{
		return 0;
	}

	public long GetMemberNo()
	{
		return 0;
	}
}
