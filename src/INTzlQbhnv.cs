/// <summary>
/// The results of a run that are posted to the server: score, rings and distance, taken from the
/// run's figures when made, and whether the run was suspended before its end.
/// </summary>
public class INTzlQbhnv
{
	public bool m_isSuspended;
	public long m_score;
	public int m_numRings;
	public long m_distance;

	public INTzlQbhnv( bool isSuspended )
	{
		m_isSuspended = isSuspended;
		m_score = ScoreTracker.FinalScore;
		m_numRings = RingStorage.FinalBankedRings;
		m_distance = (long)ScoreTracker.SonicDistanceTravelled;
	}
}
