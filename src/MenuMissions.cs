/*
 * Drives the missions page: one item per mission in the current set, each showing localized text
 * and progress, plus the button group for the menu, pause or results context. Each enable starts
 * DoPageFlow, which refreshes the level panel and then shows the items statically in pause mode or
 * animates them one by one otherwise. When the whole set is done, it advances MissionTracker to
 * the next set and sets an award flag, and the next OnDialogHidden event restarts the flow.
 * OnDisable resets the mode, so results mode must be set through EnterResultsMode before the page
 * is enabled.
 */
using UnityEngine;
using System.Collections;

public class MenuMissions : MonoBehaviour
{
	/// <summary>
	/// The vertical gap between cloned items: item i sits 268*i below the first, so index 2 is 536
	/// units lower.
	/// </summary>
	private const int MissionItemSpacing = 268;

	public void EnterResultsMode()
	{
		// OnEnable keeps a mode that is already set, so calling this before enabling the page
		// selects the results buttons. OnDisable resets it to Invalid.
		m_mode = MissionsUIMode.Results;
	}

	// Inspector.
	[SerializeField]
	GameObject m_menuButtons;

	[SerializeField]
	GameObject m_resultsButtons;

	[SerializeField]
	GameObject m_pauseButtons;

	[SerializeField]
	GameObject m_firstMissionItem;

	[SerializeField]
	UILabel m_missionLevel;

	[SerializeField]
	UILabel m_missionLevelProgress;

	[SerializeField]
	UISlider m_missionLevelProgressBar;

	[SerializeField]
	GameObject m_missionLevelMax;

	[SerializeField]
	GameObject m_missionsCompletedPanel;

	[SerializeField]
	GameObject m_allCompletedTitle;

	[SerializeField]
	GameObject m_defaultTitle;

	// Private members.
	bool m_initialised = false;
	bool m_doingAward = false;
	MissionsUIMode m_mode = MissionsUIMode.Invalid;
	/// <summary>
	/// Index 0 holds the inspector item itself; the rest are clones made on the first enable.
	/// </summary>
	GameObject[] m_missionItems = new GameObject[MissionTracker.MissionsPerSet];

	enum MissionsUIMode
	{
		Menu,
		Pause,
		Results,
		Invalid
	}

	#region MonoBehavior

	void OnEnable()
	{
		// Items are cloned and the dialog event is registered only on the first enable, and later
		// enables reuse them.
		if( !m_initialised )
		{
			m_initialised = true;
			CreateMissionItems();

			EventDispatch.RegisterInterest( "OnDialogHidden", this );
		}

		if( m_mode == MissionsUIMode.Invalid )
		{
			// With no explicit mode, the game's pause-menu state selects Pause and any other state
			// selects Menu.
			m_mode = (GameState.GetMode() == GameState.Mode.PauseMenu) ? MissionsUIMode.Pause : MissionsUIMode.Menu;
		}

		StartCoroutine( DoPageFlow() );
	}

	void OnDisable()
	{
		// Leaving the page calls Track(true), while DoPageFlow calls Track(false) before advancing
		// a completed set.
		MissionTracker.Track(true);
		m_mode = MissionsUIMode.Invalid;
	}


	void Update()
	{
	}

	#endregion

	void PlayMissionCompleteParticles(Transform parentTransform)
	{
		FrontEndParticles.PlayParticles( FrontEndParticles.Instance.m_missionComplete, parentTransform );
	}

	void PlayLevelUpParticles( Transform parentTransform )
	{
		FrontEndParticles.PlayParticles( FrontEndParticles.Instance.m_levelUp, parentTransform );
	}

	IEnumerator DoPageFlow()
	{
		// Refresh the menu.
		GuiTrigger trigger = transform.parent.gameObject.GetComponent<GuiTrigger>();
		// Only the pause context shows without the trigger's background. The one-frame wait comes
		// before every refresh below.
		trigger.RequiresBackground = (m_mode != MissionsUIMode.Pause) ? true : false;
		yield return null;

		RefreshMissionLevelPanel();
		ConfigureButtonsForThisMode();

		// If we're showing the "all complete" title, there's nothing else to do.
		m_allCompletedTitle.SetActiveRecursively( MissionTracker.AllMissionsComplete() );
		m_defaultTitle.SetActiveRecursively( !MissionTracker.AllMissionsComplete() );
		m_missionsCompletedPanel.SetActiveRecursively( MissionTracker.AllMissionsComplete() );

		// When every mission is finished, all items are hidden and the flow stops before any
		// animation or set advance.
		if( MissionTracker.AllMissionsComplete() )
		{
			for( int missionIndex = 0; missionIndex < MissionTracker.MissionsPerSet; ++missionIndex )
			{
				m_missionItems[missionIndex].SetActiveRecursively( false );
			}
			yield break;
		}

		// Pause mode fills the items at once, clears pending mission-complete particles, and never
		// reaches the set-advance check below.
		if( m_mode == MissionsUIMode.Pause )
		{
			// Pause mode. Just display the missions without animations etc.
			FrontEndParticles.Instance.m_missionComplete.Clear();

			for( int missionIndex = 0; missionIndex < MissionTracker.MissionsPerSet; ++missionIndex )
			{
				m_missionItems[missionIndex].SetActiveRecursively( true );
				ConfigureMission( missionIndex, m_missionItems[missionIndex] );
			}
			yield break;
		}
		else
		{
			// All items are hidden first, so each appears only when its turn to animate comes.
			for( int missionIndex = 0; missionIndex < MissionTracker.MissionsPerSet; ++missionIndex )
			{
				m_missionItems[missionIndex].SetActiveRecursively( false );
			}

			// Animate the missions.
			for( int missionIndex = 0; missionIndex < MissionTracker.MissionsPerSet; ++missionIndex )
			{
				m_missionItems[missionIndex].SetActiveRecursively( true );
				ConfigureMission( missionIndex, m_missionItems[missionIndex] );

				Animation missionAnim = m_missionItems[missionIndex].GetComponentInChildren<Animation> ();
				missionAnim.Play();
				// Waiting frame by frame makes the items animate strictly one after another.
				while (missionAnim.isPlaying) {
					yield return null;
				}

				MissionTracker.Mission activeMission = MissionTracker.GetActiveMission( missionIndex );
				// State is a bit mask; particles play only when the JustCompleted bit is set,
				// whatever the other bits hold.
				if( (activeMission.m_state & MissionTracker.Mission.State.JustCompleted) == MissionTracker.Mission.State.JustCompleted )
				{
					PlayMissionCompleteParticles( missionAnim.gameObject.transform );
				}
			}
		}

		// Check whether the player has finished all the mission set. If so, award the next one.
		if ( MissionTracker.AllMissionSetComplete() )
		{
			// The two 1.5 s waits separate three stages: the set advance, then the level panel
			// refresh with level-up particles, then setting m_doingAward.
			MissionTracker.Track( false );

			MissionTracker.MoveToNextSet();

			yield return new WaitForSeconds(1.5f);

			RefreshMissionLevelPanel();

			PlayLevelUpParticles( m_missionLevel.transform );

			yield return new WaitForSeconds(1.5f);

			m_doingAward = true;
		}

	}

	void ConfigureMission( int index, GameObject missionItem )
	{
		MissionTracker.Mission mission = MissionTracker.GetActiveMission(index);

		GameObject goTitle = Utils.FindTagInChildren(missionItem, "Mission_Title");
		GameObject goInfo = Utils.FindTagInChildren(missionItem, "Mission_Description");
		/* 多言語対応	ここから */
		string strID_Title;
		string strID_Info;

		MissionUtils.GetMissionText(mission, out strID_Title, out strID_Info);

		goTitle.GetComponent<UILabel>().text = LanguageStrings.First.GetString(strID_Title);
		goInfo.GetComponent<UILabel>().text = LanguageStrings.First.GetString(strID_Info);
		/* 多言語対応	ここまで */

		float progress = MissionUtils.GetMissionProgress( ref mission );
		bool complete = MissionUtils.GetMissionComplete( ref mission );

		GameObject completeTag = Utils.FindTagInChildren(missionItem, "Mission_Complete");
		GameObject inProgressTag = Utils.FindTagInChildren(missionItem, "Mission_InProgress");
		GameObject progressLabelTag = Utils.FindTagInChildren(inProgressTag, "Mission_ProgressLabel");
		// The number label is written under whichever group, complete or in progress, is about to
		// be shown. The percentage label is always looked up under the in-progress group.
		GameObject parentTag = complete ? completeTag : inProgressTag;
		GameObject numberTag = Utils.FindTagInChildren(parentTag, "Mission_Number");
		numberTag.GetComponent<UILabel>().text = (index + 1).ToString();

		UISlider progressBar = inProgressTag.GetComponentInChildren<UISlider>();
		progressBar.sliderValue = progress;

		// The percentage truncates toward zero, e.g. progress 0.456 shows "45%".
		progressLabelTag.GetComponent<UILabel>().text = ((int)(progress * 100.0f)).ToString() + "%";
		completeTag.SetActiveRecursively( complete );
		inProgressTag.SetActiveRecursively( !complete );
	}
	
	void ConfigureButtonsForThisMode()
	{
		m_menuButtons.SetActiveRecursively( m_mode == MissionsUIMode.Menu ? true : false );
		m_pauseButtons.SetActiveRecursively( m_mode == MissionsUIMode.Pause ? true : false );
		m_resultsButtons.SetActiveRecursively( m_mode == MissionsUIMode.Results ? true : false );
	}

	void RefreshMissionLevelPanel()
	{
		bool allComplete = MissionTracker.AllMissionsComplete();

		// Display the progress bar.
		m_missionLevelMax.gameObject.SetActiveRecursively( allComplete );
		m_missionLevelProgress.gameObject.SetActiveRecursively( !allComplete );
		m_missionLevelProgressBar.gameObject.SetActiveRecursively( !allComplete );

		// When all missions are complete, the level label shows the fixed value 30, and the max
		// marker replaces the progress bar and percentage.
		if( allComplete )
		{
			m_missionLevel.text = 30.ToString ();
		}
		else
		{
			m_missionLevel.text = (MissionTracker.GetMissionSet()).ToString();

			// Set progress bar.
			float progress = MissionUtils.GetMissionSetProgress();
			// FloorToInt rounds down, so 0.999 shows 99%, and 100% appears only at full progress.
			m_missionLevelProgress.text = string.Format("{0}%", Mathf.FloorToInt(progress * 100.0f).ToString());
			m_missionLevelProgressBar.sliderValue = progress;
		}
	}

	void CreateMissionItems()
	{
		m_missionItems[0] = m_firstMissionItem;

		Vector3 initialPosition = m_firstMissionItem.transform.localPosition;
		for( int missionIndex = 1; missionIndex < MissionTracker.MissionsPerSet; ++missionIndex )
		{
			// Each clone takes the first item's parent and scale and is placed one spacing lower
			// than the previous one.
			m_missionItems[missionIndex] = Instantiate( m_firstMissionItem ) as GameObject;
			initialPosition.y -= MissionItemSpacing;
			m_missionItems[missionIndex].transform.parent = m_firstMissionItem.transform.parent;
			m_missionItems[missionIndex].transform.localPosition = initialPosition;
			m_missionItems[missionIndex].transform.localScale = m_firstMissionItem.transform.localScale;
		}
	}

	void Event_OnDialogHidden()
	{
		// Only the first dialog close after a set advance re-runs the flow. The flag is cleared
		// first, so later dialog closes are ignored until the next advance.
		if( m_doingAward )
		{
			m_doingAward = false;

			// If we've completed the last mission set, don't do anything; otherwise re-display.
			if( !MissionTracker.AllMissionsComplete() )
			{
				StartCoroutine( DoPageFlow() );
			}
		}
	}
}
