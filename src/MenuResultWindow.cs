/*
 * Runs the results window as a chain of per-frame stages: score, character bonus, leader, sub and
 * rental chao bonuses, then zero or more energy-boost rounds. Update feeds the current stage a 0–1
 * fraction of elapsed over stage time, shaped by an optional curve. A finished stage installs its
 * successor through SetUpdater, and installing null ends the flow. Enabling posts the game
 * results; after the post succeeds and counting ends, the skip step shows the high-score screen or
 * the buttons. A save request resets the end flag and drops the server listeners.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Belletra;

public class MenuResultWindow : MonoBehaviour
{
	#region Serialize Properties
	[SerializeField]
	private float m_scoreCountTime = 1f;
	[SerializeField]
	private float m_charaBonusCountTime = 1f;
	[SerializeField]
	private float m_chaoBonusCountTime = 1f;
	[SerializeField]
	private float m_energyBoostBonusCountTime = 0.5f;

	[SerializeField]
	private UILabel m_guidText;

	/// <summary>
	/// 表示オブジェクト群
	/// </summary>
	[SerializeField]
	private ScorePanelBase[] m_resultObject;

	/// <summary>
	/// ボタンオブジェクト群
	/// </summary>
	[SerializeField]
	private GameObject[] m_buttonObject;

	[SerializeField]
	private GuiTrigger m_guiTrigger;

	[SerializeField]
	private AnimationCurve m_scoreCountCurve;

	[SerializeField]
	private AnimationCurve m_charaBonusCountCurve;

	[SerializeField]
	private AnimationCurve m_chaoBonusCountCurve;

	[SerializeField]
	private AnimationCurve m_energyBoostBonusCountCurve;

	[SerializeField]
	private AudioClip m_audioCountingScore;

	[SerializeField]
	private AudioClip m_audioDecisionScore;

	[SerializeField]
	private ResultsFlowScreen m_highScoreScreen;

	[SerializeField]
	private MenuEnergyPanel m_energyPanel;
	[SerializeField]
	private GameObject m_energyBoostEffect;
	[SerializeField]
	private ParticleSystem m_energyBoostParticles;
	[SerializeField]
	private AudioClip m_energyBoostAudio;

	#endregion

	/// <summary>
	/// Time elapsed in the current stage and that stage's length; their ratio, clamped to 1, is the
	/// fraction passed to the stage.
	/// </summary>
	private float m_currentCountTime = 1f;
	private float m_maxCountTime = 1f;
	/// <summary>
	/// Index into m_resultObject of the panel being shown and counted; Trigger_DetailButton cycles
	/// it.
	/// </summary>
	private int m_pageIndex;
	/// <summary>
	/// Energy-boost rounds still to play; each finished round decrements it.
	/// </summary>
	private int m_energyBoostCount;
	private float m_scoreCountVolume = 1.0f;

	/// <summary>
	/// Set once the skip step has run, so that step acts only once per flow.
	/// </summary>
	private bool m_highScoreNotificationDone;
	/// <summary>
	/// True after the server reports the post succeeded; the skip step returns early until then.
	/// </summary>
	private bool m_resultPosted = false;
	/// <summary>
	/// True once the stage chain reaches null; a re-enable with it set only shows the buttons and
	/// does not restart the flow.
	/// </summary>
	private bool m_resultFlowEnd = false;

	private AnimationCurve m_animationCurve;
	private float m_previousScoreFraction = 0.0f;
	/// <summary>
	/// Seconds between counting sounds; a 1 s stage therefore has 10 ticks.
	/// </summary>
	private const float m_countingAudioTickRate = 0.1f;

	void Start()
	{
		EventDispatch.RegisterInterest("OnGameDataSaveRequest", this);
	}
	
	void OnEnable()
	{
		// Fresh flow: reset page, timer and notification flag, listen for the post result, and
		// start initialisation with the buttons hidden.
		if (!m_resultFlowEnd)
		{
			m_pageIndex = 0;
			m_currentCountTime = 0f;
			m_highScoreNotificationDone = false;
			EventDispatch.RegisterInterest("ServerPostGameResults_Succeeded", this);
			EventDispatch.RegisterInterest("ServerPostGameResults_Failed", this);
			StartCoroutine(Initialize());
			SetButtonVisible(false);
		}
		else
		{
			SetButtonVisible(true);
		}
	}
	
	void OnDisable()
	{
	}
	
	void Update()
	{
		// Nothing advances while the GUI trigger is transitioning.
		if (m_guiTrigger.Transition)
			return;

        // With no stage left, keep calling the skip step each frame; it waits for the post to
        // succeed and acts only once.
        if (m_update == null)
        {
			if (m_resultPosted)
				Trigger_SkipResultsScreen();
			return;
		}
		
		float currentScoreFraction = 1.0f;
		if (m_update != null)
		{
			m_currentCountTime += IndependantTimeDelta.Delta;
			// Example: 0.3 s into a 1 s stage gives 0.3; any time past the end stays at 1.
			currentScoreFraction = Mathf.Min(m_currentCountTime / m_maxCountTime, 1f);
			if (m_animationCurve != null)
			{
				currentScoreFraction = m_animationCurve.Evaluate(currentScoreFraction);
			}
			if (!m_update(currentScoreFraction))
			{
			}
		}
		
		// Kept so the score stage can tell when the fraction crosses a tick boundary.
		m_previousScoreFraction = currentScoreFraction;
	}
	/// <summary>
	/// A stage gets the curved fraction and returns true on the frame it finishes; the stage itself
	/// installs its successor.
	/// </summary>
	private delegate bool UpdateDelegate(float currentScoreFraction);
	private UpdateDelegate m_update;
	private bool Update_ScoreCount(float currentScoreFraction)
	{
		bool finish = false;
		// Indexes the current page directly, so m_resultObject must hold at least one entry.
		ScorePanelBase resultPanel = m_resultObject[m_pageIndex];
		if (resultPanel != null)
		{
			finish = resultPanel.DoUpdate_ScoreCount(currentScoreFraction);
			if (finish) SetUpdater(Update_CharaBonusCount, m_charaBonusCountTime, m_charaBonusCountCurve);
		}

		// Example: a 1 s stage gives 10 ticks, so moving from fraction 0.29 to 0.31 crosses one
		// boundary and plays one click.
		float tickCount = m_maxCountTime / m_countingAudioTickRate;
		if (Mathf.Floor(currentScoreFraction * tickCount) != Mathf.Floor(m_previousScoreFraction * tickCount))
		{
			if (m_scoreCountVolume > 0.0f)
				Audio.PlayClip(m_audioCountingScore, false, 1.0f, m_scoreCountVolume);
		}
		// Grows by the unscaled frame time each score frame and is capped at 1.
		m_scoreCountVolume = Mathf.Min(m_scoreCountVolume + IndependantTimeDelta.Delta, 1.0f);

		return finish;
	}

	private bool Update_CharaBonusCount(float currentScoreFraction)
	{
		bool finish = false;
		ScorePanelBase resultPanel = m_resultObject[m_pageIndex];
		if (resultPanel != null)
		{
			finish = resultPanel.DoUpdate_CharaBonusCount(currentScoreFraction);
			if (finish) SetUpdater(Update_LeaderChaoBonusCount, m_chaoBonusCountTime, m_chaoBonusCountCurve);
		}
	
		return finish;
	}
	
	private bool Update_LeaderChaoBonusCount(float currentScoreFraction)
	{
		bool finish = false;
		ScorePanelBase resultPanel = m_resultObject[m_pageIndex];
		if (resultPanel != null)
		{
			finish = resultPanel.DoUpdate_LeaderChaoBonusCount(currentScoreFraction);
			if (finish) SetUpdater(Update_SubChaoBonusCount, m_chaoBonusCountTime, m_chaoBonusCountCurve);
		}
	
		return finish;
	}
	
	private bool Update_SubChaoBonusCount(float currentScoreFraction)
	{
		bool finish = false;
		ScorePanelBase resultPanel = m_resultObject[m_pageIndex];
		if (resultPanel != null)
		{
			finish = resultPanel.DoUpdate_SubChaoBonusCount(currentScoreFraction);
			if (finish) SetUpdater(Update_RentalChaoBonusCount, m_chaoBonusCountTime, m_chaoBonusCountCurve);
		}
	
		return finish;
	}

	private bool Update_RentalChaoBonusCount(float currentScoreFraction)
	{
		bool finish = false;
		ScorePanelBase resultPanel = m_resultObject[m_pageIndex];
		if (resultPanel != null)
		{
			finish = resultPanel.DoUpdate_RentalChaoBonusCount(currentScoreFraction);
			if (finish)
			{
				// After the rental chao bonus, each energy boost gets an effect and count round;
				// with no boosts the flow ends here.
				if(m_energyPanel.energyBoost > 0)
				{
					m_energyBoostCount = m_energyPanel.energyBoost;
					SetUpdater(Initialize_EnergyBoostBonusEffect, 0f, null);
				}
				else
				{
					SetUpdater(null, 0f, null);
				}
				// The guide label then shows the chao ring bonus text formatted into the localised
				// string.
				SetChaoBonusText(ServerInterface.PlayerState.GetChaoRingBonusPercentText());
			}
		}
	
		return finish;
	}

	/// <summary>
	/// Zero-length stage: activates the effect, restarts every tween under it, including inactive
	/// children, and sets the next stage's length to the longest tween duration.
	/// </summary>
	private bool Initialize_EnergyBoostBonusEffect(float currentScoreFraction)
	{
		m_energyBoostEffect.gameObject.SetActive(true);
		UITweener[] tweeners = m_energyBoostEffect.GetComponentsInChildren<UITweener>(true);
		float maxDuration = 0.0f;
		if(tweeners != null)
		{
			for(int i = 0; i < tweeners.Length; ++i)
			{
				tweeners[i].Reset();
				tweeners[i].Play(true);
				maxDuration = (maxDuration < tweeners[i].duration) ? tweeners[i].duration : maxDuration;
			}
		}
		SetUpdater(Update_EnergyBoostBonusEffect, maxDuration, m_energyBoostBonusCountCurve);

		return true;
	}

	private bool Update_EnergyBoostBonusEffect(float currentScoreFraction)
	{
		bool finish = false;
		// Waits until the tween time has passed, then plays particles and sound and starts
		// counting this boost.
		if(currentScoreFraction >= 1f)
		{
			finish = true;
			StartCoroutine(ParticlePlayCoroutine(m_energyBoostParticles));
			Audio.PlayClip( m_energyBoostAudio, false );
			SetUpdater(Update_EnergyBoostBonusCount, m_energyBoostBonusCountTime, m_energyBoostBonusCountCurve);
		}

		return finish;
	}

	private bool Update_EnergyBoostBonusCount(float currentScoreFraction)
	{
		bool finish = false;
		ScorePanelBase resultPanel = m_resultObject[m_pageIndex];
		if(resultPanel != null)
		{
			finish = resultPanel.DoUpdate_EnergyBoostBonusCount(currentScoreFraction);

			if(finish)
			{
				// Example: with 2 boosts, the first finish leaves 1 and replays the effect; the
				// second leaves 0 and ends the flow.
				--m_energyBoostCount;
				if(m_energyBoostCount > 0)
				{
					SetUpdater(Initialize_EnergyBoostBonusEffect, 0f, null);
				}
				else
				{
					SetUpdater(null, 0f, null);
				}
			}
		}

		return finish;
	}

	/// <summary>
	/// Starts a stage from zero; passing null ends the chain and sets the end flag read by Update,
	/// OnEnable and the save request.
	/// </summary>
	private void SetUpdater(UpdateDelegate updater, float maxCount, AnimationCurve curve)
	{
		m_update = updater;
		m_maxCountTime = maxCount;
		m_animationCurve = curve;
		m_currentCountTime = 0f;
		m_previousScoreFraction = 0f;

		if (m_update == null)
		{
			m_resultFlowEnd = true;
		}
	}

	private void SetChaoBonusText(string bonus)
	{
		string text = string.Empty;
		if (m_guidText != null)
		{
			text = LanguageStrings.First.GetString("RESULT_CHAO");
			text = string.Format(text, bonus);
			m_guidText.text = text;
		}
	}

	/// <summary>
	/// Posts results first, then activates only the current page, initialises every panel with the
	/// boost count and starts the score stage.
	/// </summary>
	private IEnumerator Initialize()
	{
		PostResults();
		m_guidText.text = string.Empty;
		for (int i = 0; i < m_resultObject.Length; ++i)
		{
			ScorePanelBase panel = m_resultObject[i];
			if (panel != null)
			{
				if (i == m_pageIndex)
					panel.gameObject.SetActive(true);

				panel.DoInitialize(m_energyPanel.energyBoost);
			}
		}
		
		SetUpdater(Update_ScoreCount, m_scoreCountTime, m_scoreCountCurve);
		// Holds the coroutine only while the trigger transitions; Update itself skips counting
		// then.
		while (m_guiTrigger.Transition)
		{
			yield return null;
		}
	}
	
	private void PostResults()
	{
		// Reset so the skip step waits for this post's success event.
		m_resultPosted = false;
		EventDispatch.GenerateEvent("ServerPostGameResults", new object[] 
		{
			new INTzlQbhnv(false),
		});
	}

	private void RefreshRanking()
	{
		StartCoroutine(Coroutin_BeginRequestLeaderboard());
	}

	/// <summary>
	/// Refreshes the leaderboard and waits for it; if the setting state asks to check the earlier
	/// rank, refreshes again with that flag and waits once more.
	/// </summary>
	private IEnumerator Coroutin_BeginRequestLeaderboard()
	{
		yield return null;
		MenuLeaderboard.Refresh();

		do
		{
			yield return null;
		} while (!MenuLeaderboard.IsFinishRefresh());

		bool checkBeforeRank = ServerInterface.SettingState.CheckBeforeRank();
		if (checkBeforeRank)
		{
			MenuLeaderboard.Refresh(checkBeforeRank);

			do
			{
				yield return null;
			} while (!MenuLeaderboard.IsFinishRefresh());
		}
	}

	private void SetButtonVisible( bool visible )
	{
		if ( m_buttonObject != null ) 
		{
			for ( int i = 0; i < m_buttonObject.Length; ++i )
			{
				GameObject button = m_buttonObject[i];
				if ( button != null )
				{
					button.SetActive( visible );
				}
			}
		}
	}

	#region UI Event
	/// <summary>
	/// Hides the current page, advances with wrap-around so the last page returns to 0, and shows
	/// the new page.
	/// </summary>
	private void Trigger_DetailButton()
	{
		ScorePanelBase nextPanel = m_resultObject[m_pageIndex];
		if (nextPanel != null)
		{
			nextPanel.gameObject.SetActive(false);
		}
		m_pageIndex++;
		if (m_pageIndex >= m_resultObject.Length)
		{
			m_pageIndex = 0;
		}

		nextPanel = m_resultObject[m_pageIndex];
		if (nextPanel != null)
		{
			nextPanel.gameObject.SetActive(true);
		}	
	}

	/// <summary>
	/// Acts once per flow and only after the post succeeded; it also moves the timer to the end of
	/// the current stage.
	/// </summary>
	private void Trigger_SkipResultsScreen()
	{
		if(!m_resultPosted) return;
		if (!m_highScoreNotificationDone)
		{
			m_highScoreNotificationDone = true;
			
			Audio.PlayClip( m_audioDecisionScore, false );
			
			m_currentCountTime = m_maxCountTime;
			if (ScoreTracker.HighScoreAchived)
			{
				m_highScoreScreen.ShowScreen();
			}
			else
			{
				SetButtonVisible( true );
			}
		}
	}
	#endregion

	#region Event
	/// <summary>
	/// The parameters are not used; only the posted flag is set and the ranking refreshed.
	/// </summary>
	private void Event_ServerPostGameResults_Succeeded(ServerPlayerState playerState, ServerWheelOptions wheelOptions, ServerMileageState mileageState, int beforeEvaluation, List<ServerItemState> dailyMissionIncentiveList, List<ServerMileageIncentive> mileageIncentiveList)
	{
		m_resultPosted = true;
		RefreshRanking();
	}

	private void Event_ServerPostGameResults_Failed(ServerInterface.StatusCode statusCode)
	{

	}
	#endregion

	#region EventAttension
	private void Event_OnGameDataSaveRequest()
	{
		// Acts only after the flow ended: clearing the flag lets the next enable restart the flow,
		// and the current page is hidden.
		if (m_resultFlowEnd)
		{
			m_resultFlowEnd = false;
			ScorePanelBase resultPanel = m_resultObject[m_pageIndex];
			if (resultPanel != null)
			{
				resultPanel.gameObject.SetActive(false);
			}
			EventDispatch.UnregisterInterest("ServerPostGameResults_Succeeded", this);
			EventDispatch.UnregisterInterest("ServerPostGameResults_Failed", this);
		}
	}
	#endregion

	#region パーティクル
	/// <summary>
	/// Stops and clears the particles if they are running, waits a frame, then parents them to the
	/// energy boost effect at its origin and plays them.
	/// </summary>
	private IEnumerator ParticlePlayCoroutine(ParticleSystem particles)
	{
		if(particles.isPlaying)
		{
			particles.Clear();
			particles.Stop();
		}
		yield return null;
		particles.gameObject.transform.parent		   = m_energyBoostEffect.gameObject.transform;
		particles.gameObject.transform.localPosition   = Vector3.zero;
		particles.gameObject.SetActiveRecursively(true);
		ParticlePlayer.Play(particles);
	}
	#endregion
}
