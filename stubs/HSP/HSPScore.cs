// Stand-in for the social-platform SDK's HSPScore: one score of a ranking, from a "rank=" line of
// HSPGuest.txt (see HSPRanking).
public class HSPScore
{
	private readonly long m_memberNo;
	private readonly long m_score;
	private readonly int m_grade;

	internal HSPScore( long memberNo, long score, int grade )
	{
		m_memberNo = memberNo;
		m_score = score;
		m_grade = grade;
	}

	public long GetScore()
	{
		return m_score;
	}

	public int GetGrade()
	{
		return m_grade;
	}

	/// <summary>The stand-in keeps no earlier ranking, so no grade has changed.</summary>
	public int GetChangeGrade()
	{
		return 0;
	}

	public long GetMemberNo()
	{
		return m_memberNo;
	}
}
