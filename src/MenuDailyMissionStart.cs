/*
 * Runs the daily mission start banner when the Eggman-disappeared event arrives, unless play was
 * just suspended, the mission is complete or the tutorial is active. Update ends the show after
 * two seconds of real time. Entering the pause or results menu ends it early.
 */
using UnityEngine;

public class MenuDailyMissionStart : MonoBehaviour 
{
	[SerializeField]
	GameObject m_dailyMissionStart = null;

	bool m_suspend;

	bool m_enable;
	float m_beginTime;
	readonly float SHOW_TIME = 2.0f;


	// Use this for initialization
	void Start()
	{
		EventDispatch.RegisterInterest("StartGameState", this);
		EventDispatch.RegisterInterest("OnGameSuspended", this);
		EventDispatch.RegisterInterest("OnEggmanDisappeared", this);
	}
	
	// Update is called once per frame
	void Update()
	{
		if (m_enable) {
			// Uses real time since startup, so the two-second limit keeps running even when game
			// time is scaled or paused.
			if( (Time.realtimeSinceStartup - m_beginTime) > SHOW_TIME )
			{
				EndShow();
			}
		}
	}

	private void BeginShow()
	{
		m_dailyMissionStart.SetActive(true);
		// BeginShow and EndShow both send OnClick to this object's components; having no receiver
		// is allowed.
		transform.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		m_beginTime = Time.realtimeSinceStartup;
		m_enable = true;
	}

	private void EndShow()
	{
		transform.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		m_beginTime = 0.0f;
		m_enable = false;
	}


	void Event_OnEggmanDisappeared()
	{
		bool isValid = TutorialSystem.instance().IsValid;
		DailyMission.DailyMissionData data = DailyMission.instance.currentData;
		if (!m_suspend && !data.isComplete && !isValid)
		{
			this.BeginShow();
		}
		// The suspend flag is cleared after each check, so one suspension blocks just one show.
		m_suspend = false;
	}

	void Event_StartGameState(GameState.Mode startState)
	{
		if (GameState.Mode.Initial == startState)
		{
			return;
		}

		// Initial is ignored. Only PauseMenu or ResultsMenu end a running show.
		bool opensResultMenuState = 
			startState == GameState.Mode.PauseMenu
			|| GameState.Mode.ResultsMenu == startState;
		if (opensResultMenuState && m_enable)
		{
			this.EndShow();
		}
	}

	void Event_OnGameSuspended()
	{
		m_suspend = true;
	}

}
