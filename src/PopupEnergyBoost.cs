/*
 * Shows an energy boost popup for a ring boost, a score boost or both. SetContent pushes the two
 * boost entries read from a state. A frame later the newest entry is peeked, a sound plays, and
 * the ring panel, or else the score panel, is filled. When both entries exist, a coroutine
 * alternates the panels every m_changeTime seconds. The multiplier is the boost data's m_effect5
 * divided by 1000.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Text;
using Belletra;


public class PopupEnergyBoost : PopupBase {
	private const int ContentPoolSize = 10;

	// リング Object
	[SerializeField]
	private GameObject m_ringGroup;

	// スコア Object
	[SerializeField]
	private GameObject m_scoreGroup;

	// 当選確立Object
	[SerializeField]
	private GameObject m_chance;

	[SerializeField]
	private MenuBadge m_rateBadge;

	[SerializeField]
	private NumImage	m_score1;
	
	[SerializeField]
	private NumImage	m_score5;

	[SerializeField]
	private UILabel 	m_ringText;
	
	[SerializeField]
	private UILabel 	m_scoreText;

	/// <summary>
	/// Example score shown in the score panel; SetScore multiplies it by the boost rate.
	/// </summary>
	[SerializeField]
	private int m_dummyScore = 1000;

	/// <summary>
	/// Seconds each panel stays up before SwitchCoroutine flips to the other one.
	/// </summary>
	[SerializeField]
	private float m_changeTime = 2.0f;
	
	/// <summary>
	/// Toggled on each switch; after the toggle, true shows the score panel and false the ring
	/// panel.
	/// </summary>
	private bool 						m_switch;
	private ServerEnergyBoostData 		m_ringData;
	private ServerEnergyBoostData 		m_scoreData;

	private AudioClip					m_audioClipObject;

	public AudioClip AudioClipObject { set{ m_audioClipObject = value; } }

	class Content
	{
		public bool m_active;
		
		public ServerEnergyBoostData m_ringData;

		public ServerEnergyBoostData m_scoreData;
	}
	
	private Content[] m_contentPool;

	private Stack<Content> m_stackedContent = new Stack<Content>(ContentPoolSize);

	private string	m_textureKey = string.Empty;

	/// <summary>
	/// Empty override: the base OnEnable is not called.
	/// </summary>
	protected override void OnEnable()
	{
	}

	protected override void OnDisable()
	{
		if(m_textureKey != string.Empty) {
			DLCManager.Instance.Unload(m_textureKey);
			m_textureKey = string.Empty;
		}
	}
	public void SetRingText(string text)
	{
		if (m_ringText != null) {
			if(text != string.Empty) {
				m_ringText.text			= text;
				m_ringText.active = true;
			}
			else {
				m_ringText.active = false;
			}
		}
	}
	public void SetScoreText(string text)
	{
		if (m_scoreText != null) {
			if(text != string.Empty) {
				m_scoreText.text			= text;
				m_scoreText.active = true;
			}
			else {
				m_scoreText.active = false;
			}
		}
	}

	public void SetBoostRate(float rate)
	{
		if (m_rateBadge != null) {
			if(rate > 0 ) {
				// A rate of 1.5 shows "x1.5"; zero or a negative rate hides the badge.
				m_rateBadge.SetText("x"+rate);
				m_rateBadge.enabled = true;
			}
			else {
				m_rateBadge.enabled = false;
			}
		}
	}

	public void SetScore(int score, float rate)
	{
		if(m_score1 != null) {
			m_score1.Num = score;
			m_score1.enabled = true;
		}
		if(m_score5 != null) {
			// The boosted value is truncated: 1000 at 1.25 gives 1250, and 999 at 1.5 gives 1498.
			m_score5.Num = (int)(score * rate);
			m_score5.enabled = true;
		}

	}

	public void SetContent( ServerEnergyBoostState energyBoostState)
	{
		var content = new Content();
		content.m_ringData		= energyBoostState.Get(Constants.EnergyBoost.emType.Ring);
		content.m_scoreData		= energyBoostState.Get(Constants.EnergyBoost.emType.Score);
		content.m_active		= true;
		m_stackedContent.Push(content);
		
		StartCoroutine(StartPendingActivation());
	}

	private IEnumerator StartPendingActivation()
	{
		yield return null;
		
		UpdateContent();
	}

	private void UpdateContent()
	{
		if(gameObject.active == false) {
			return;
		}

		// The entry is peeked, not popped, so the latest push stays the one displayed.
		var content		= m_stackedContent.Peek();
		
		UpdateInfoFromId(content.m_ringData, content.m_scoreData);
	}

	private void UpdateInfoFromId(ServerEnergyBoostData ringData, ServerEnergyBoostData scoreData)
	{
		m_ringData = ringData;
		m_scoreData = scoreData;

		// Stopping by name only halts coroutines started by name, which is why both starts use the
		// string form. Any earlier alternation ends before the new data is shown.
		StopCoroutine ("SwitchCoroutine");
				
		if(m_audioClipObject != null) {
			Audio.PlayClip(m_audioClipObject, false);
		}
		
		// Ring takes priority when both exist, and the score panel is used only when ring data is
		// null. If both are null, neither panel is touched.
		if (m_ringData != null) {
			UpdateRingData(m_ringData);
		} else if (m_scoreData != null) {
			UpdateScoreData(m_scoreData);
		}

		if (m_ringData != null && m_scoreData != null) {
			StartCoroutine ("SwitchCoroutine");
		}
	}

	private void UpdateRingData(ServerEnergyBoostData energyBoostData){
		m_ringGroup.SetActive(true);
		m_scoreGroup.SetActive(false);
		float boost;
		// m_effect5 is scaled by 1000, so 1500 gives a 1.5x rate.
		boost = energyBoostData.m_effect5 / 1000f;
		SetBoostRate(boost);
		var isChance = energyBoostData.m_isCampaign;

		m_chance.SetActive(isChance);
		string resultTitle = LanguageStrings.First.GetString("RESULTS_RINGS");
		string boostText = LanguageStrings.First.GetString("LETS_BOOST");
		// The localized template receives the panel title as argument 0 and the rate as argument
		// 1.
		boostText = string.Format(boostText, resultTitle, boost);
		SetRingText(boostText);
	}

	private void UpdateScoreData(ServerEnergyBoostData energyBoostData){
		m_ringGroup.SetActive(false);
		m_scoreGroup.SetActive(true);
		float boost;
		boost = energyBoostData.m_effect5 / 1000f;
		SetBoostRate(boost);
		SetScore(m_dummyScore, boost);
		var isChance = energyBoostData.m_isCampaign;
		
		m_chance.SetActive(isChance);
		string resultTitle = LanguageStrings.First.GetString("RESULTS_SCORE");
		string boostText = LanguageStrings.First.GetString("LETS_BOOST");
		boostText = string.Format(boostText, resultTitle, boost);
		SetScoreText(boostText);
	}

	private IEnumerator SwitchCoroutine()
	{
		// The wait comes first, so the first panel stays up for a full m_changeTime.
		yield return new WaitForSeconds(m_changeTime);

		m_switch ^= true;

		if (m_switch == true) {
			UpdateScoreData (m_scoreData);
		}
		else {
			UpdateRingData (m_ringData);
		}

		// Restarts itself by name, so it loops until it is stopped by name or the object is
		// deactivated.
		StartCoroutine ("SwitchCoroutine");
	}
}
