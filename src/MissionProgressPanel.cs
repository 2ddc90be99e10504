/*
 * On each enable, reads the current daily mission: while it is incomplete, both the rest sprite
 * and label are shown with the label set to "1"; once it is complete, both are hidden.
 */
using UnityEngine;

public class MissionProgressPanel : MonoBehaviour
{
	[SerializeField] UILabel m_missionRestLabel;
	[SerializeField] UISprite m_missionRestSprite;

	public MissionProgressPanel()
	{
	}

	private void OnEnable()
	{
		if (! DailyMission.instance.currentData.isComplete)
		{
			float rawProgress = (float)DailyMission.instance.currentData.numCurrent / (float)DailyMission.instance.currentData.numNeeds;
			m_missionRestSprite.enabled = m_missionRestLabel.enabled = true;
			m_missionRestLabel.text = "1";
		}
		else
		{
			m_missionRestSprite.enabled = m_missionRestLabel.enabled = false;
		}
	}
}
