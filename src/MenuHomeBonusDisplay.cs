/*
 * On each enable, shows either the on or the off medal, plus the glow sprites, depending on
 * whether the player's bonus medal count exceeds m_offset. With an offset of 2, the medal lights
 * up at 3 medals but not at 2.
 */
using UnityEngine;

public class MenuHomeBonusDisplay : MonoBehaviour 
{
	// Inspectorで挿す
	[SerializeField]
	UISprite[] m_glowSprite;
	
	[SerializeField]
	UISprite m_medalOn = null;
	[SerializeField]
	UISprite m_medalOff = null; 
	
	// オフセット
	[SerializeField]
	int m_offset;

	void OnEnable()
	{
		// おまけ条件が満たされているかどうか確認
		bool isBonusMedal = (m_offset < ServerInterface.PlayerState.m_numBonusMedal); 

		// おまけメダルを出す
		m_medalOn.gameObject.SetActive(isBonusMedal);
		m_medalOff.gameObject.SetActive(!isBonusMedal);

		// 満たされているなら光源を出す
		for(int i=0 ; i < m_glowSprite.Length ; ++i)
		{
			m_glowSprite[i].gameObject.SetActive(isBonusMedal);
		}
	}
}
