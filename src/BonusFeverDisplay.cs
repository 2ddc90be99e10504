/*
 * Shows the bonus fever banner and a countdown drawn with digit sprites. The display start event
 * shows both and restarts the tweens, and the fever finished, game finished and suspended events
 * hide them. While the medal bonus is active, each frame redraws the count from the dash meter's
 * bonus timer.
 */
using UnityEngine;

public class BonusFeverDisplay : MonoBehaviour
{
	private const string m_spName = "fig_boost_";

	[SerializeField]
	private GameObject m_child = null;

	[SerializeField]
	private UITweener[] 	m_tweener = null;

	[SerializeField]
	private GameObject 		m_timeCountObj = null;

	[SerializeField]
	private UISprite[] 		m_timeCount1 = null;

	[SerializeField]
	private UISprite[] 		m_timeCount2 = null;

	// Use this for initialization
	void Start () 
	{
		EventDispatch.RegisterInterest("OnBonusFeverFinished", this);
		EventDispatch.RegisterInterest("OnBonusFeverDisplayStart", this);
		EventDispatch.RegisterInterest("OnGameFinished", this);
		EventDispatch.RegisterInterest("OnGameSuspended", this);
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(BonusMedalGenerator.IsMedalBonus)
		{
			// Truncating and adding one shows a whole-second count that ends at 1 rather than 0;
			// for example, a timer of 2.4 shows 3.
			int num = (int)DashMeter.Instance.BonusTimer + 1;
			UpdateTimeCount(num);
		}
	}

	private void Event_OnGameFinished()
	{
		m_child.SetActive(false);
		m_timeCountObj.SetActive(false);
	}

	private void Event_OnGameSuspended ()
	{
		m_child.SetActive(false);
		m_timeCountObj.SetActive(false);
	}

	private void Event_OnBonusFeverFinished ()
	{
		m_child.SetActive(false);
		m_timeCountObj.SetActive(false);
	}

	private void Event_OnBonusFeverDisplayStart ()
	{
		m_child.SetActive(true);
		m_timeCountObj.SetActive(true);
		UpdateTimeCount(0);
		for(int i = 0; i < m_tweener.Length; i++)
		{
			m_tweener[i].Reset();
			m_tweener[i].Play(true);
		}
	}

	private void UpdateTimeCount(int count)
	{
		string str = count.ToString();
		// One-digit values use the m_timeCount1 sprites and two-digit values the m_timeCount2
		// sprites, with sprite i taking character i, so neither set may have more sprites than its
		// digit count; the other set is hidden. For example, 12 sets m_timeCount2 to fig_boost_1
		// and fig_boost_2. Counts of three or more digits hide both sets.
		if(str.Length == 1)
		{
			for(int i = 0; i < m_timeCount1.Length; i++)
			{
				m_timeCount1[i].enabled = true;
				m_timeCount1[i].spriteName = m_spName + str[i];
			}
		}
		else
		{
			for(int i = 0; i < m_timeCount1.Length; i++)
			{
				m_timeCount1[i].enabled = false;
			}
		}

		if(str.Length == 2)
		{
			for(int i = 0; i < m_timeCount2.Length; i++)
			{
				m_timeCount2[i].enabled = true;
				m_timeCount2[i].spriteName = m_spName + str[i];
			}
		}
		else
		{
			for(int i = 0; i < m_timeCount2.Length; i++)
			{
				m_timeCount2[i].enabled = false;
			}
		}

	}
}
