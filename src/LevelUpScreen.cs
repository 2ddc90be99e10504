/*
 * A results chain step that shows the missions menu in results mode only when the whole mission
 * set is complete or any active mission carries the JustCompleted flag. Otherwise it hands
 * straight to the next screen, and it reports true either way.
 */
using UnityEngine;

public class LevelUpScreen : ResultsFlowScreen 
{
    [SerializeField] private MenuMissions m_menu;

	public override bool ShowScreen()
    {
        bool bStart = MissionTracker.AllMissionSetComplete();

        for (int i = 0; i < MissionTracker.MissionsPerSet; i++)
        {
            if ((MissionTracker.GetActiveMission(i).m_state & MissionTracker.Mission.State.JustCompleted) == MissionTracker.Mission.State.JustCompleted)
            {
                bStart = true;
            }
        }

        if (bStart)
        {
            // MissionsScreenの表示
            m_menu.EnterResultsMode();
            base.ShowScreen();
        }
        else
        {
            m_nextScreen.ShowScreen();
        }
        return true;
    }
}
