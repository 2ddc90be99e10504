/*
 * Shows the first daily mission bonus item as a downloaded texture with a glow, along with a sub
 * message that depends on the campaign and a countdown to the mission end. Each enable runs Setup
 * and plays a sound. When the bonus list is non-empty, Setup starts a reference-counted DLC load
 * for the item, and the success callback shows the texture. Each disable releases that reference
 * and hides the content. Update refreshes the countdown every frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MenuDailyMissionReward : MonoBehaviour
{
	[SerializeField]
	UITexture m_contentTexture = null;
	
	[SerializeField]
	UISprite m_growSprite = null;

	[SerializeField]
	UILabel m_timeRemainingLabel = null;
	
	[SerializeField]
	UILabel m_subMessageLabel = null;
	
	[SerializeField]
	AudioClip m_audio = null;
	
	// number of items content file (dlc_id)
	int m_content = 0;
	
	/// <summary>
	/// m_loaded is set by a successful download. Clear resets both flags, so the next enable can
	/// request the content again.
	/// </summary>
	bool m_loading = false;
	bool m_loaded = false;

	//--------------------------------------------------------------
	void Awake()
	{
	}

	//--------------------------------------------------------------
	void Start()
	{
	}

	//--------------------------------------------------------------
	void OnEnable()
	{
		this.Setup();
		// The clip plays on every enable, not only the first.
		Audio.PlayClip(m_audio, false);
	}

	//--------------------------------------------------------------
	void OnDisable()
	{
		this.Clear();
	}

	//--------------------------------------------------------------
	void Update()
	{
		UpdateTimeRemaining();
	}

	//--------------------------------------------------------------
	void Setup()
	{
		SetupContent();
	}

	//--------------------------------------------------------------
	void Clear()
	{
		// Releases the reference that SetupContent's LoadWithRefCnt took, whether that load is
		// still underway, done or failed.
		if (0 < m_content)
		{
			Belletra.DLCManager.UnloadWithRefCnt(m_content);
		}
		// Texture and glow stay hidden until a later successful download enables them.
		m_contentTexture.enabled = false;
		m_growSprite.enabled = false;
		m_subMessageLabel.text = string.Empty;

		m_loading = false;
		m_loaded = false;
		// Zeroing m_content means that a second Clear with no Setup in between makes no extra
		// UnloadWithRefCnt call.
		m_content = 0;
	}

	//--------------------------------------------------------------
	void SetupContent()
	{
		List<ServerItemState> incentives = ServerInterface.DailyMissionBonusList;
		// With no bonus items nothing is loaded and m_content stays 0, so Clear skips the unload
		// and the sub message stays empty.
		if (0 >= incentives.Count) {
			return;
		}

		SetupSubMessage();

		ServerItemState incentive = incentives[0];
		// The item id doubles as the DLC content id, used both for loading and for
		// UnloadWithRefCnt.
		m_content = incentive.m_itemId;
		if (!m_loaded && !m_loading)
		{
			// On success the texture is filled and enabled. On failure only the flags are reset,
			// leaving texture and glow hidden.
			Belletra.DLCManager.LoadWithRefCnt(m_content,
											new Belletra.DidDownloadSuccess(this.DidDownloadSuccess),
											new Belletra.DidDownloadFailure(this.DidDownloadFailure));
		}
	}

	//--------------------------------------------------------------
	void SetupSubMessage()
	{
		bool inSession = ServerInterface.CampaignState.InSession(Belletra.Constants.Campaign.emType.DailyMissionBonus);
		if (inSession)
		{
			// UNDER_DAIRYCHALLENGE_CAMPAIGN	今だけ％が追加でGET　
			m_subMessageLabel.text = LanguageStrings.First.GetString("UNDER_DAIRYCHALLENGE_CAMPAIGN");
		}
		else
		{
			// DAILYCHALLENGE_BONUS_GET	デイリーチャレンジ達成ボーナス
			m_subMessageLabel.text = LanguageStrings.First.GetString("DAILYCHALLENGE_BONUS_GET");
		}
	}

	//--------------------------------------------------------------
	void UpdateTimeRemaining()
	{
		// Same countdown rule as the daily mission menu. 2 h 10 m shows (2, 10), while a past end
		// time or less than a minute left gives an empty label.
		System.TimeSpan timeRemaining = ServerInterface.PlayerState.m_dailyChallengeData.m_missionEndTime - Belletra.Utility.GetCurrentTime();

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
		// Shifts the device Unix time by BelletraComponents' TimeDifference and converts it to
		// local time. The countdown uses Belletra.Utility.GetCurrentTime instead.
		long unixTime = Belletra.Utility.GetCurrentUnixTime() + BelletraComponents.Instance.TimeDifference;
		return Belletra.Utility.GetLocalDateTime(unixTime);
	}

	//--------------------------------------------------------------
	void DidDownloadSuccess(Belletra.AssetBundleResult result)
	{
		// Any missing piece returns early without touching the flags, so m_loaded stays false and
		// the content stays hidden.
		if (null == result) {
			return;
		}
		if (null == result.Texture) {
			return;
		}
		if (null == m_contentTexture) {
			return;
		}
		if (null == m_growSprite) {
			return;
		}

		// m_loaded blocks another LoadWithRefCnt in SetupContent until Clear resets it.
		m_loaded = true;
		m_loading = false;
		m_contentTexture.mainTexture = result.Texture;

		m_contentTexture.enabled = true;
		m_growSprite.enabled = true;
	}

	//--------------------------------------------------------------
	void DidDownloadFailure(Belletra.AssetBundleResult result)
	{
		// Failure only resets the flags; texture and glow remain hidden.
		m_loaded = false;
		m_loading = false;
	}

}
