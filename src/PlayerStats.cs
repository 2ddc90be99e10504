using System;

/// <summary>
/// Stand-in for the runner's stats tracker (the runner is not in this repository).
/// The player's tracked values: counts of the last run and totals of all runs, each at a fixed
/// index, and the play time up to when they were last saved.
/// </summary>
public class PlayerStats
{
	/// <summary>
	/// Where each value sits in Stats.m_trackedStats.
	/// </summary>
	public enum TrackedStats
	{
		KillEnemy		= 4,	// enemies beaten in the run
		EnemyStreak		= 5,	// longest chain of enemies beaten in the run
		BankedRings		= 16,	// rings banked in the run
		RingStreak		= 17,	// longest chain of rings in the run
		TotalRings		= 18,	// rings got in all runs
		CompletedRuns	= 19,	// runs played
		TrainTime		= 20,	// time played, in tenths of a second
		Pearls			= 60,	// pearls got in the run
		RedStarRings	= 61,	// red star rings got in the run
		Num
	}

	public class Stats
	{
		public int[] m_trackedStats = new int[(int)TrackedStats.Num];
		public long[] m_trackedLongStats = new long[1];	// 0: the run's score
	}

	private static Stats s_currentStats = new Stats();
	private static DateTime s_lastSaved = DateTime.Now;

	public static Stats GetCurrentStats()
	{
		return s_currentStats;
	}

	/// <summary>
	/// Records the run's values from its figures as it ends, and adds the run to those of all runs.
	/// </summary>
	public static void RecordRun()
	{
		int[] stats = s_currentStats.m_trackedStats;
		stats[(int)TrackedStats.KillEnemy] = PlayRatingScore.DestroyEnemy;
		stats[(int)TrackedStats.BankedRings] = RingStorage.FinalBankedRings;
		stats[(int)TrackedStats.Pearls] = RingStorage.GetGoldPerlCount + RingStorage.GetSilverPerlCount + RingStorage.GetCopperPerlCount;
		stats[(int)TrackedStats.TotalRings] += RingStorage.FinalBankedRings;
		stats[(int)TrackedStats.CompletedRuns]++;
		s_currentStats.m_trackedLongStats[0] = ScoreTracker.FinalScore;
	}

	/// <summary>
	/// The seconds played since the stats were made or last saved, which TrainTime does not count
	/// yet.
	/// </summary>
	public static double GetSecondsFromLastSaved()
	{
		return (DateTime.Now - s_lastSaved).TotalSeconds;
	}
}
