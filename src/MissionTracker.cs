using UnityEngine;

/// <summary>
/// The missions: sets of three, one set active at a time, each mission a best to reach in one run
/// (distance, score, rings or enemies). A mission's progress is the best the player's prefs hold,
/// or the run in hand's figure where that is more; Track takes the run into the prefs. When all
/// three are complete the player moves on to the next set; past the last set all are complete.
/// </summary>
public class MissionTracker
{
	public const int MissionsPerSet = 3;

	private const string SetKey = "MissionSet";
	private const string ProgressKey = "MissionProgress";

	public class Mission
	{
		[System.Flags]
		public enum State
		{
			InProgress		= 0,
			Completed		= 1 << 0,	// reached before the run in hand
			JustCompleted	= 1 << 1,	// reached by the run in hand
		}

		/// <summary>
		/// What the mission counts, in one run.
		/// </summary>
		public enum Type
		{
			Distance,	// metres
			Score,		// the final score
			Rings,		// the final rings
			Enemies,	// enemies beaten
		}

		public int m_id;			// set * 10 + place, which names its texts
		public Type m_type;
		public long m_target;
		public long m_progress;		// the best so far, the run in hand included
		public State m_state;
	}

	/// <summary>
	/// The sets in order: each mission's kind and target.
	/// </summary>
	private static readonly object[,] s_missionSets =
	{
		{ Mission.Type.Distance, 500L,	Mission.Type.Score, 10000L,		Mission.Type.Rings, 100L },
		{ Mission.Type.Distance, 1000L,	Mission.Type.Enemies, 10L,		Mission.Type.Score, 30000L },
		{ Mission.Type.Rings, 300L,		Mission.Type.Distance, 2000L,	Mission.Type.Enemies, 30L },
		{ Mission.Type.Score, 100000L,	Mission.Type.Rings, 500L,		Mission.Type.Distance, 3000L },
		{ Mission.Type.Enemies, 60L,	Mission.Type.Score, 200000L,	Mission.Type.Distance, 5000L },
	};

	/// <summary>
	/// The run figures of the run during which the set last moved on (its score breakdown, which
	/// each new run makes anew): that run counts for the set it completed, not the next.
	/// </summary>
	private static float[] s_runOfLastMove = null;

	/// <summary>
	/// The active set's number, from 1; one past the last once all are complete.
	/// </summary>
	public static int GetMissionSet()
	{
		return PlayerPrefs.GetInt(SetKey, 1);
	}

	public static bool AllMissionsComplete()
	{
		return GetMissionSet() > s_missionSets.GetLength(0);
	}

	/// <summary>
	/// The active set's mission at index (0 to 2), with its progress and state.
	/// </summary>
	public static Mission GetActiveMission(int index)
	{
		int set = System.Math.Min(GetMissionSet(), s_missionSets.GetLength(0));
		Mission mission = new Mission();
		mission.m_id = set * 10 + index + 1;
		mission.m_type = (Mission.Type)s_missionSets[set - 1, index * 2];
		mission.m_target = (long)s_missionSets[set - 1, index * 2 + 1];
		long stored = long.Parse(PlayerPrefs.GetString(ProgressKey + index, "0"));
		bool runCounts = !AllMissionsComplete() && !ReferenceEquals(ScoreTracker.ScoreBreakDown, s_runOfLastMove);
		mission.m_progress = runCounts ? System.Math.Max(stored, RunFigure(mission.m_type)) : stored;
		if (stored >= mission.m_target)
		{
			mission.m_state = Mission.State.Completed;
		}
		else if (mission.m_progress >= mission.m_target)
		{
			mission.m_state = Mission.State.JustCompleted;
		}
		else
		{
			mission.m_state = Mission.State.InProgress;
		}
		return mission;
	}

	/// <summary>
	/// Whether the three missions of the active set are complete, the run in hand included.
	/// </summary>
	public static bool AllMissionSetComplete()
	{
		if (AllMissionsComplete())
		{
			return false;
		}
		for (int i = 0; i < MissionsPerSet; ++i)
		{
			if (GetActiveMission(i).m_state == Mission.State.InProgress)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Takes the run in hand into the missions' progress, so that what it reached counts as
	/// completed from now on; with save, writes the player's prefs.
	/// </summary>
	public static void Track(bool save)
	{
		for (int i = 0; i < MissionsPerSet; ++i)
		{
			PlayerPrefs.SetString(ProgressKey + i, GetActiveMission(i).m_progress.ToString());
		}
		if (save)
		{
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// Makes the next set active, its missions from nothing, and saves.
	/// </summary>
	public static void MoveToNextSet()
	{
		PlayerPrefs.SetInt(SetKey, GetMissionSet() + 1);
		for (int i = 0; i < MissionsPerSet; ++i)
		{
			PlayerPrefs.SetString(ProgressKey + i, "0");
		}
		PlayerPrefs.Save();
		s_runOfLastMove = ScoreTracker.ScoreBreakDown;
	}

	/// <summary>
	/// The run in hand's figure of the kind.
	/// </summary>
	private static long RunFigure(Mission.Type type)
	{
		switch (type)
		{
		case Mission.Type.Distance:	return (long)ScoreTracker.SonicDistanceTravelled;
		case Mission.Type.Score:	return ScoreTracker.FinalScore;
		case Mission.Type.Rings:	return RingStorage.FinalBankedRings;
		default:					return PlayRatingScore.DestroyEnemy;
		}
	}
}
