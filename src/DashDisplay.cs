/*
 * Shows the rocket dash display while a dash runs. Start collects every tween on the child
 * objects; the dash start event activates the children and plays those tweens forward. The dash
 * end, game finished and suspended events deactivate the children.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DashDisplay : MonoBehaviour
{
	[SerializeField]
	private GameObject[] m_children = null;

	private List<UITweener> m_tweener = null;
	// Use this for initialization
	void Start () 
	{
		EventDispatch.RegisterInterest("OnRocketDashStart", this);
		EventDispatch.RegisterInterest("OnRocketDashEnd", this);
		EventDispatch.RegisterInterest("OnGameSuspended", this);
		EventDispatch.RegisterInterest("OnGameFinished", this);

		m_tweener = new List<UITweener>();

		// Tweens are gathered only here, so tween components added to the children later are not
		// played.
		for(int i = 0; i < m_children.Length; i++)
		{
			UITweener[] t = m_children[i].GetComponents<UITweener>();
			for(int j = 0; j < t.Length; j++)
			{
				m_tweener.Add(t[j]);
			}
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

	private void Event_OnGameFinished()
	{
		for(int i = 0; i < m_children.Length; i++)
		{
			m_children[i].SetActive(false);
		}
	}

	private void Event_OnGameSuspended ()
	{
		for(int i = 0 ; i < m_children.Length; i++)
		{
			m_children[i].SetActive(false);
		}
	}

	/// <summary>
	/// The dash type argument is not read, so every dash shows the same display.
	/// </summary>
	private void Event_OnRocketDashStart(HeadstartMonitor.Type dashType)
	{
		for(int i = 0; i < m_children.Length; i++)
		{
			m_children[i].SetActive(true);
		}
		for(int i = 0; i < m_tweener.Count; i ++)
		{
			m_tweener[i].Play(true);
		}
	}

	private void Event_OnRocketDashEnd(HeadstartMonitor.Type dashType)
	{
		for(int i = 0; i < m_children.Length; i++)
		{
			m_children[i].SetActive(false);
		}
	}
}
