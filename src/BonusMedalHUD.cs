/*
 * Shows which bonus medals have been collected. On each medal pickup it works out the latest
 * medal's index, shows every medal up to it, and plays a fade. At the end of that fade the latest
 * medal glows and plays its scale animation, and OnAnimationEnd then plays the fade again. The end
 * of the second fade hides all medals and glows, and m_isFadeIn tells the two fade ends apart.
 */
using UnityEngine;

public class BonusMedalHUD : MonoBehaviour 
{
	[SerializeField]
	private UIButtonTween	m_fadeAnimation		= null;

	[SerializeField]
	private UITweener[]		m_scaleAnimation	= null;

	[SerializeField]
	private	GameObject[] 	m_medalObject 		= null;

	[SerializeField]
	private GameObject[]	m_glowObject		= null;
	
	[SerializeField]
	private GameObject[]	m_glowObject_r		= null;

	private int				m_currentMedalCount	= 0;

	private bool			m_isFadeIn			= false;

	// Use this for initialization
	private void Start () 
	{
		EventDispatch.RegisterInterest("OnMedalGet", this);
	}
	
	// Update is called once per frame
	private void Update () 
	{

	}

	private void	Event_OnMedalGet()
	{
		// NextSpawn is one past the medal just taken, so subtracting one gives that medal's index;
		// a result below zero becomes 4, so NextSpawn 0 gives 4.
		m_currentMedalCount = BonusMedalGenerator.Instance.NextSpawn - 1;
		if(m_currentMedalCount < 0)
		{
			m_currentMedalCount = 4;
		}

		m_isFadeIn = true;
		UpdateSprite();
		PlayFadeAnimation();
	}

	/// <summary>
	/// The first call after a pickup plays the get animation and clears the flag; the next call,
	/// after the second fade, hides everything.
	/// </summary>
	private void	OnFadeInOutEnd()
	{
		if(m_isFadeIn)
		{
			PlayGetAnimation(m_currentMedalCount);
			m_isFadeIn = false;
		}
		else
		{
			DeActivateAllSprite();
		}
	}

	private void	OnAnimationEnd()
	{
		PlayFadeAnimation();
	}

	private void	PlayFadeAnimation()
	{
		m_fadeAnimation.Play(true);
	}

	private void	DeActivateAllSprite()
	{
		for(int i = 0; i < m_medalObject.Length; i++)
		{
			m_medalObject[i].SetActive(false);
		}

		int gLength = m_glowObject.Length;
		for(int i = 0; i < gLength; i++)
		{
			m_glowObject[i].SetActive(false);
		}

		for(int i = 0; i < m_glowObject_r.Length; i++)
		{
			m_glowObject_r[i].SetActive(false);
		}
	}

	private void	PlayGetAnimation(int getNum)
	{
		for(int i = 0; i < m_medalObject.Length; i++)
		{
			// Only the medal at getNum glows and scales; the others have their glows off and their
			// scale tweens disabled. Each glow and scale array is indexed by medal position, so
			// each must be at least as long as m_medalObject.
			if(getNum == i)
			{
				m_glowObject[i].SetActive(true);
				m_glowObject_r[i].SetActive(true);
				m_scaleAnimation[i].enabled = true;
				m_scaleAnimation[i].Reset();
				m_scaleAnimation[i].Play(true);
			}
			else
			{
				m_glowObject[i].SetActive(false);
				m_glowObject_r[i].SetActive(false);
				m_scaleAnimation[i].enabled = false;
			}
		}
	}

	private void	EnableAllGlow()
	{
		for(int i = 0; i < m_medalObject.Length; i++)
		{
			m_glowObject[i].SetActive(true);
			m_glowObject_r[i].SetActive(true);
		}
	}

	private void	UpdateSprite()
	{
		for(int i = 0; i < m_medalObject.Length; i++)
		{
			// Medals from 0 up to the current index are shown, with their scale tween reset and
			// then disabled so it does not play; for example, index 2 shows medals 0, 1 and 2.
			if(i <= m_currentMedalCount)
			{
				m_medalObject[i].SetActive(true);
				m_scaleAnimation[i].enabled = true;
				m_scaleAnimation[i].Reset();
				m_scaleAnimation[i].enabled = false;
			}
			else
			{
				m_medalObject[i].SetActive(false);
			}
		}
	}
}
