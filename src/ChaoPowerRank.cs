/*
 * Shows a rank either as a row of star sprites or as a number image, and hides whichever display
 * is not chosen. A negative rank hides that display, so Awake starts with both hidden until
 * SetRank is called.
 */
using UnityEngine;

public class ChaoPowerRank : MonoBehaviour
{
	public enum emFormat
	{
		Star = 0,
		NumCount
	}
	[SerializeField] private NumImage	m_spriteNum;
	[SerializeField] private UISprite[]	m_spriteStar;

	void Awake()
	{
		SetRankStar( -1 );
		SetRankNum( -1 );
	}

	/// <summary>
	/// Only one display is visible after this call: the chosen format gets the rank and the other
	/// gets -1.
	/// </summary>
	public void SetRank( int rank, emFormat format )
	{
		if ( format == emFormat.Star )
		{
			SetRankStar( rank );
			SetRankNum( -1 );
		}
		else
		{
			SetRankStar( -1 );
			SetRankNum( rank );
		}
	}

	private void SetRankNum( int rank )
	{
		if ( m_spriteNum != null )
		{
			if ( rank >= 0 )
			{
				m_spriteNum.Num = rank;
				m_spriteNum.enabled = true;
			}
			else
			{
				m_spriteNum.enabled = false;
			}
		}
	}

	private void SetRankStar( int rank )
	{
		for ( int i = 0; i < m_spriteStar.Length; ++i )
		{
			if ( m_spriteStar[ i ] != null )
			{
				m_spriteStar[ i ].gameObject.SetActive( (rank >= 0) );

				// The first `rank` stars take one sprite and the rest the other; for example, rank
				// 2 with five stars gives indices 0 and 1 "icon_chaostar_00" and indices 2 to 4
				// "icon_chaostar_01".
				if ( i < rank )
				{
					m_spriteStar[ i ].spriteName = "icon_chaostar_00";
				}
				else
				{
					m_spriteStar[ i ].spriteName = "icon_chaostar_01";
				}
			}
		}
	}
}
