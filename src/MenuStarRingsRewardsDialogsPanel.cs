/*
 * Shows star ring reward dialogs one reason at a time, cycling through StarRingsRewards.Reason on
 * each trigger call. The index is cast straight to the enum, so every reason is reached only if
 * its values run from 0 to count minus 1.
 */
using UnityEngine;

public class MenuStarRingsRewardsDialogsPanel : MonoBehaviour
{	
	// -------------------------------------------------------------------------
	// Fields
	// -------------------------------------------------------------------------
	private int m_currentEntry;
	private int m_dialogCount;
	
	// -------------------------------------------------------------------------
	// MonoBehaviour Methods
	// -------------------------------------------------------------------------
	private void Start ()
	{
		m_currentEntry = 0;
		// get the number of reward reasons to cycle through
		m_dialogCount = Utils.GetEnumCount<StarRingsRewards.Reason>();
	}
	// -------------------------------------------------------------------------
	// Methods
	// -------------------------------------------------------------------------
	private void	Trigger_ShowNextDialog()
	{
		Dialog_StarRingReward.Display((StarRingsRewards.Reason)m_currentEntry);
		
		m_currentEntry++;
		// Wraps back to the first reason: with 3 reasons, successive calls show 0, 1, 2, then 0
		// again.
		if (m_currentEntry >= m_dialogCount)
		{
			m_currentEntry = 0;
		}
	}
}
