/*
 * Plays a floating ring pickup count. On each PlayRingPickup event it shows the root object,
 * writes the count into one of three digit groups chosen by its number of digits, and restarts
 * every tween on the root, digit and sprite objects, which Start gathers once. OnAnimationEnd
 * hides the root again.
 */
using UnityEngine;
using System.Collections.Generic;

public class FloatingGetRing : MonoBehaviour
{
	private const string m_spriteName = "RingsGet_Fig_";

	[SerializeField]
	private UISprite[] m_digit1Sprites = null;
	
	[SerializeField]
	private UISprite[] m_digit2Sprites = null;

	[SerializeField]
	private UISprite[] m_digit3Sprites = null;
	
	[SerializeField]
	private GameObject m_rootObject = null;

	[SerializeField]
	private GameObject[] m_digitObjects = null;

	[SerializeField]
	private GameObject[] m_spriteObjects = null;

	private List<UITweener> m_tweeners = null;

	// Use this for initialization
	void Start ()
	{
		EventDispatch.RegisterInterest("PlayRingPickup", this);

		m_tweeners = new List<UITweener>();

		UITweener[] rootTweens = m_rootObject.GetComponents<UITweener>();
		for(int i = 0; i < rootTweens.Length; i++)
		{
			m_tweeners.Add(rootTweens[i]);
		}

		for(int i = 0; i < m_digitObjects.Length; i++)
		{
			UITweener[] digitTweens = m_digitObjects[i].GetComponents<UITweener>();
			for(int j = 0; j < digitTweens.Length; j++)
			{
				m_tweeners.Add(digitTweens[j]);
			}
		}

		for(int i = 0; i < m_spriteObjects.Length; i++)
		{
			UITweener[] spriteTweens = m_spriteObjects[i].GetComponents<UITweener>();
			for(int j = 0; j < spriteTweens.Length; j++)
			{
				m_tweeners.Add(spriteTweens[j]);
			}
		}
	}

	private void StartAnim()
	{
		for(int i = 0; i < m_tweeners.Count; i++)
		{
			m_tweeners[i].enabled = true;
			// Each tween is enabled and reset before it plays forward, so each pickup restarts the
			// animation.
			m_tweeners[i].Reset();
			m_tweeners[i].Play(true);
		}
	}

	private void Event_PlayRingPickup(int ringCount)
	{
		m_rootObject.SetActive(true);
		SetSpriteNumber(ringCount);
		StartAnim();
	}

	private void SetSpriteNumber(int num)
	{
		string s = num.ToString();
		int length = s.Length;

		// Only the group at index length - 1 is active: group 0 for one digit, 1 for two and 2 for
		// three. A count of four or more digits activates none.
		for(int i = 0; i < m_digitObjects.Length; i++)
		{
			if(i != length - 1)
			{
				m_digitObjects[i].SetActive(false);
			}
			else
			{
				m_digitObjects[i].SetActive(true);
			}
		}

		// Lengths other than 1 to 3 set no sprite names.
		switch(length)
		{
		case 1:
			for(int i = 0; i < m_digit1Sprites.Length; i++)
			{
				// Sprite i shows the ith digit from the right, so index 0 holds the ones digit;
				// for example, 125 sets the three-digit sprites to 5, 2 and 1. Sprites beyond the
				// digit count keep their old names.
				if(length - 1 >= i)
				{
					m_digit1Sprites[i].spriteName = m_spriteName + s[length - 1 - i];
				}
			}
			break;

		case 2:
			for(int i = 0; i < m_digit2Sprites.Length; i++)
			{
				if(length - 1 >= i)
				{
					m_digit2Sprites[i].spriteName = m_spriteName + s[length - 1 - i];
				}
			}
			break;

		case 3:
			for(int i = 0; i < m_digit3Sprites.Length; i++)
			{
				if(length - 1 >= i)
				{
					m_digit3Sprites[i].spriteName = m_spriteName + s[length - 1 - i];
				}
			}
			break;

		}
	}

	private void OnAnimationEnd()
	{
		m_rootObject.SetActive(false);
	}


}
