/*
 * Shows the daily mission's bonus slots and a countdown to the mission end, and decides whether to
 * raise a one-time notice for a new mission. On start and on each later enable it fires the
 * ServerGetDailyMissionData event. The matching _Succeeded event is registered for only while the
 * object is enabled, and it fills the slots from the server's incentive list. Update refreshes the
 * countdown every frame. The static notice check keeps the last notice time both in memory and in
 * PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MenuDailyMission : MonoBehaviour
{
	[SerializeField]
	UILabel m_timeRemainingLabel = null;

	[SerializeField]
	DailyMissionBonusListItem[] m_bonusListItems = null;

	/// <summary>
	/// Set at the end of Start so that OnEnable skips the request on the first enable, which runs
	/// before Start. Start makes that first request itself.
	/// </summary>
	bool m_initialised;

	//--------------------------------------------------------------
	// 自作通知仕様
	/*********************
	 * デイリーミッションが今回のログインで
	 * プレイ中に、更新されているかどうか
	 * を管理する
	 ***********************/
	static long s_lastNoticeTime = -1;
	/// <summary>
	/// PlayerPrefs key that stores s_lastNoticeTime as a decimal string, so the value survives
	/// restarts.
	/// </summary>
	static string PREF_NOTICE_TIME = "MenuDailyMission.s_lastNoticeTime" ;

	//--------------------------------------------------------------
	// Use this for initialization
	void Start ()
	{
		// Blanks the slots first; they are filled only when the reply event arrives.
		Clear();
		BeginRequestIncentiveList();
		m_initialised = true ;
	}

	void OnEnable()
	{
		EventDispatch.RegisterInterest("ServerGetDailyMissionData_Succeeded", this);
		if (m_initialised)
		{
			BeginRequestIncentiveList();
		}
	}

	//--------------------------------------------------------------
	void OnDisable()
	{
		EventDispatch.UnregisterInterest("ServerGetDailyMissionData_Succeeded", this);
		// Blanks the slots on disable, so a later enable shows empty slots until the new reply
		// arrives.
		Clear();
	}

	//--------------------------------------------------------------
	void Update()
	{
		UpdateTimeRemaining();
	}

	//--------------------------------------------------------------
	void UpdateIncentiveList(int numContinue, List<ServerDailyChallengeIncentive> incentiveList)
	{
		// positon に配置する
		int range = (incentiveList.Count > m_bonusListItems.Length) ?
			m_bonusListItems.Length : incentiveList.Count;
		// range is the smaller of the incentive count and the slot count. With 5 incentives and 3
		// slots, only slots 0-2 are filled. With 2 incentives and 3 slots, the third slot is left
		// untouched.
		for (int i = 0; i < range; i++)
		{
			ServerDailyChallengeIncentive incentive = incentiveList[i];
			DailyMissionBonusListItem dailyBonusItem = m_bonusListItems[i];

			int continueNum = incentive.m_numIncentiveCont;
			// A slot counts as received once the continue count reaches its threshold. With
			// numContinue 3, thresholds of 1, 3 and 5 give true, true and false.
			bool received = (numContinue >= continueNum);
			int itemId = incentive.m_itemId;
			int itemNum = incentive.m_num;

			dailyBonusItem.Setup(continueNum, itemId, itemNum, received);
		}
	}

	void UpdateTimeRemaining()
	{
		// Mission end minus the current time. Once the end has passed, the span is negative, every
		// branch below fails and the label is left empty.
		System.TimeSpan timeRemaining = ServerInterface.PlayerState.m_dailyChallengeData.m_missionEndTime - Belletra.Utility.GetCurrentTime();

		// Picks the largest nonzero unit and the one below it. 1 day 5 h shows (1, 5), 0 days 2 h
		// 10 m shows (2, 10), and 45 s alone falls through to an empty label.
		if (0 < timeRemaining.Days)
		{
			// X日Y時間以内に達成するとボーナス
			string message = LanguageStrings.First.GetString("DAILYCHALLENGE_BONUS_LEFT_DAY");
			m_timeRemainingLabel.text = string.Format(message, timeRemaining.Days, timeRemaining.Hours);
		}
		else if (0 < timeRemaining.Hours)
		{
			// X時間Y分以内に達成するとボーナス
			string message = LanguageStrings.First.GetString("DAILYCHALLENGE_BONUS_LEFT_HOUR");
			m_timeRemainingLabel.text = string.Format(message, timeRemaining.Hours, timeRemaining.Minutes);
		}
		else if (0 < timeRemaining.Minutes)
		{
			// X分Y秒以内に達成するとボーナス
			string message = LanguageStrings.First.GetString("DAILYCHALLENGE_BONUS_LEFT_MINUTE");
			m_timeRemainingLabel.text = string.Format(message, timeRemaining.Minutes, timeRemaining.Seconds);
		}
		else
		{
			m_timeRemainingLabel.text = string.Empty;
		}
	}

	//--------------------------------------------------------------
	DateTime GetCurrentTime()
	{
		// Adds BelletraComponents' TimeDifference to the device Unix time before converting it to
		// a local DateTime. UpdateTimeRemaining uses Belletra.Utility.GetCurrentTime instead.
		long unixTime = Belletra.Utility.GetCurrentUnixTime() + BelletraComponents.Instance.TimeDifference;
		return Belletra.Utility.GetLocalDateTime(unixTime);
	}

	//--------------------------------------------------------------
	void Clear()
	{
		// Checks the array and then each element, so unassigned inspector slots are skipped.
		if (null != m_bonusListItems)
		{
			int range = m_bonusListItems.Length;
			for (int i = 0; i < range; i++)
			{
				DailyMissionBonusListItem bonusItem = m_bonusListItems[i];
				if (null != bonusItem) {
					bonusItem.Clear();
				}
			}
		}
	}

	//--------------------------------------------------------------
	void BeginRequestIncentiveList()
	{
		EventDispatch.GenerateEvent("ServerGetDailyMissionData");
	}

	//--------------------------------------------------------------
	// ServerInterface達成通知
	//--------------------------------------------------------------
	void Event_ServerGetDailyMissionData_Succeeded(List<ServerDailyChallengeIncentive> incentiveList, int numContinue)
	{
		DialogStack.HideDialog();
		// The event delivers the list first, while UpdateIncentiveList takes the continue count
		// first.
		UpdateIncentiveList(numContinue, incentiveList);
	}

	//--------------------------------------------------------------
	public static bool IsNoticeDailyMission()
	{

		// s_lastNoticeTime starts at -1, meaning it has not been read yet. The first call loads it
		// from PlayerPrefs and uses "0" when the key is absent. Later calls reuse the cached
		// value.
		if(s_lastNoticeTime < 0)
		{
			string ret = PlayerPrefs.GetString(PREF_NOTICE_TIME, "0");
			
			s_lastNoticeTime = System.Int64.Parse(ret);
		}


		// A notice fires only when IsNewMission reports true, the mission is not completed and
		// tutorial step _9 is done.
		bool bnew = DailyMission.instance.IsNewMission(s_lastNoticeTime);
		bool bcomp = DailyMission.instance.IsCompleted();
		bool btuto = !MenuTutorialSystem.Instance.IsDone(Belletra.Constants.Tutorial.emId._9);
		
		// チュートリアル中は出力しない
		if(bnew && !bcomp && !btuto)
		{
			// Stores the current Unix time in memory and in PlayerPrefs, so later calls, even
			// after a restart, pass this time to IsNewMission.
			s_lastNoticeTime = Belletra.Utility.GetCurrentUnixTime();
			
			PlayerPrefs.SetString(PREF_NOTICE_TIME, s_lastNoticeTime.ToString());
			PlayerPrefs.Save();
			
			return true;
		}
		return false;
	}

}
