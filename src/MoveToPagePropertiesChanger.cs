/*
 * Overrides the DestinationPage of a sibling MoveToPageProperties for one enabled period, using
 * ChangeTrigger. On disable it restores the value it cached on the first enable.
 */
using UnityEngine;

public class MoveToPagePropertiesChanger : MonoBehaviour
{
	private MoveToPageProperties m_target;
	private GuiTrigger m_originTrigger;

	public GuiTrigger ChangeTrigger
	{
		get;
		set;
	}

	private void OnEnable()
	{
		if (null == m_target)
		{
			m_target = GetComponent<MoveToPageProperties>();
			m_originTrigger = m_target.DestinationPage;
		}

		if (null != ChangeTrigger)
		{
			m_target.DestinationPage = ChangeTrigger;
			// Clearing ChangeTrigger makes the override one-shot, so later enables keep the
			// restored value.
			ChangeTrigger = null;
		}
	}

	private void OnDisable()
	{
		m_target.DestinationPage = m_originTrigger;
	}
}
