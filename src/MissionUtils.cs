/// <summary>
/// What the missions page shows of a mission: its texts' ids, its progress and whether it is
/// complete.
/// </summary>
public class MissionUtils
{
	/// <summary>
	/// The ids of the mission's title (its kind: "MISSION_TITLE_DISTANCE") and of its description
	/// ("MISSION_" and its id).
	/// </summary>
	public static void GetMissionText(MissionTracker.Mission mission, out string titleId, out string infoId)
	{
		titleId = "MISSION_TITLE_" + mission.m_type.ToString().ToUpperInvariant();
		infoId = "MISSION_" + mission.m_id;
	}

	/// <summary>
	/// How far the mission is, from 0 to 1.
	/// </summary>
	public static float GetMissionProgress(ref MissionTracker.Mission mission)
	{
		return System.Math.Min((float)mission.m_progress / mission.m_target, 1.0f);
	}

	public static bool GetMissionComplete(ref MissionTracker.Mission mission)
	{
		return mission.m_state != MissionTracker.Mission.State.InProgress;
	}

	/// <summary>
	/// How far the active set is: its three missions' progress on average, from 0 to 1.
	/// </summary>
	public static float GetMissionSetProgress()
	{
		float progress = 0.0f;
		for (int i = 0; i < MissionTracker.MissionsPerSet; ++i)
		{
			MissionTracker.Mission mission = MissionTracker.GetActiveMission(i);
			progress += GetMissionProgress(ref mission);
		}
		return progress / MissionTracker.MissionsPerSet;
	}
}
