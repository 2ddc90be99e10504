/*
 * Drives a power-up button that shows one visual pattern per button type and a cost label, and
 * forwards its blocked state to the required GuiButtonBlocker. The Shortage type always blocks the
 * button, whatever Blocked is set to.
 */
using UnityEngine;

[RequireComponent(typeof(GuiButtonBlocker))]
public class ChaoPowerUpButton : MonoBehaviour
{
	public enum emType
	{
		PowerUp = 0,
		PowerUpByRSR,
		Shortage,
	}
	/// <summary>
	/// Indexed by the emType value, so the order must be PowerUp, PowerUpByRSR, Shortage.
	/// </summary>
	[SerializeField] private GameObject[]	m_pattern;
	[SerializeField] private UILabel		m_cost;
	private bool m_blocked = false;
	public  bool Blocked
	{
		set
		{
			m_blocked = value;
			UpdateBlocked();
		}
		get { return m_blocked; }
	}

	private emType m_type = emType.Shortage;

	public void SetType( emType type )
	{
		m_type = type;

		int index = (int)(m_type);
		for (int i = 0; i < m_pattern.Length; ++i )
		{
			if ( i == index )
			{
				m_pattern[ i ].SetActive( true );
			}
			else
			{
				m_pattern[ i ].SetActive( false );
			}
		}

		// Going through the property setter re-applies the blocker for the new type, so a Shortage
		// button is blocked right away.
		Blocked = false;
	}

	public void SetCost( int cost )
	{
		if ( m_cost != null )
		{
			// A zero or negative cost hides the label; a cost of 30 shows "x30".
			if ( cost > 0 )
			{
				m_cost.text = "x" + cost.ToString();
				m_cost.active = true;
			}
			else
			{
				m_cost.active = false;
			}
		}
	}

	void UpdateBlocked()
	{
		GuiButtonBlocker blocker = GetComponent< GuiButtonBlocker >();
		if ( blocker != null )
		{
			if ( m_type == emType.Shortage )
			{
				blocker.Blocked = true;
			}
			else
			{
				blocker.Blocked = m_blocked;
			}
		}
	}
}
