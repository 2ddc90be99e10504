/*
 * Draws a chao egg icon whose sprite, rarity mark and glow depend on rarity. RSR eggs get an
 * alternate look: an egg colour chosen from the icon's index and a visible question mark. Turning
 * IsEggRSR off re-applies Rarity to restore the normal look, so SetIndex must come before IsEggRSR
 * is set to true.
 */
using UnityEngine;

public class MenuChaoEggIcon : MonoBehaviour
{
	[SerializeField] private UISprite m_eggImage;
	[SerializeField] private UISprite m_questionImage;
	[SerializeField] private UISprite[] m_rarityImage = new UISprite[3];
	[SerializeField] private UISprite[] m_effectImage = new UISprite[2];
	[SerializeField] private NumImage m_numImage;

	private int m_index = 0;
	private int m_rarity = 0;
	private bool m_effect = false;
	private bool m_isEggRSR = false;

	/// <summary>
	/// Egg sprite suffixes for RSR eggs, chosen cyclically by index.
	/// </summary>
	private string[] s_colorList = new string[] { 
		"03", //GREEN
		"04", //YELLOW
		"05", //ORANGE
		"06", //PINK
	};

	public void SetIndex( int index )
	{
		m_index = index;
	}

	public void SetNum( int num )
	{
		if ( m_numImage != null )
		{
			m_numImage.Num = num;
			// The count image only appears for two or more eggs.
			m_numImage.enabled = ( num > 1 );
		}
	}

	public int Rarity
	{
		get { return m_rarity; }
		set
		{
			m_rarity = value;

			if ( m_rarityImage != null )
			{
				for ( int i = 0; i < m_rarityImage.Length; ++i )
				{
					if ( m_rarityImage[i] != null )
					{
						// Rarity -1 matches no mark, so an RSR rarity hides them all.
						if ( i == m_rarity )
						{
							m_rarityImage[i].enabled = true;
						}
						else
						{
							m_rarityImage[i].enabled = false;
						}
					}
				}
			}

			// ひとまず1種類だけ
			if ( m_eggImage != null )
			{
				switch( m_rarity )
				{
					case -1: // RSR
						m_eggImage.spriteName = "egg_01";
						Effect = true;
						break;
					case 2: // black
						m_eggImage.spriteName = "egg_00";
						Effect = true;
						break;
					case 1: // gold
						m_eggImage.spriteName = "egg_01";
						Effect = true;
						break;
					default: // silver
						m_eggImage.spriteName = "egg_02";
						Effect = false;
						break;
				}
			}
		}
	}

	public bool Effect
	{
		get { return m_effect; }
		set
		{
			m_effect = value;
			for ( int i = 0; i < m_effectImage.Length; ++i )
			{
				if ( m_effectImage[i] != null )
				{
					m_effectImage[i].enabled = m_effect;
				}
			}
		}
	}

	public bool IsEggRSR
	{
		get { return m_isEggRSR; }
		set
		{
			m_isEggRSR = value;
			if ( m_isEggRSR )
			{
				if( m_questionImage != null )
				{
					m_questionImage.enabled = true;
				}
				
				for ( int i = 0; i < m_rarityImage.Length; ++i )
				{
					if ( m_rarityImage[i] != null )
					{
						m_rarityImage[i].enabled = false;
					}
				}

				if ( m_eggImage != null )
				{
					// 輝くの色を定義する必要がある.
					int listSize = s_colorList.Length;
					// Example: index 5 gives 5 % 4 = 1, so the sprite becomes "egg_04".
					string colorCode = s_colorList[m_index % listSize];

					m_eggImage.spriteName = "egg_" + colorCode;
					Effect = true;
				}
			}
			else
			{
				if( m_questionImage != null )
				{
					m_questionImage.enabled = false;
				}
				// Re-applies the stored rarity to restore its sprite, marks and glow.
				Rarity = m_rarity;
			}
		}
	}
}
