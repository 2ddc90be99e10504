/*
 * Drives one menu tutorial step. StartTutorial can show the dialog through MenuTutorialSystem; it
 * then shows the step's objects, blocks the listed buttons and unblocks the clear buttons. It also
 * adds a UIButtonMessage to each clear button that calls Trigger_OnClick, which leads to
 * EndTutorial. EndTutorial undoes those changes, then either records completion or starts
 * m_nextTutorial half a second later. The static end list and play count are shared by every
 * instance and feed CheckTutorial.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Belletra;

public class MenuTutorialControler : MonoBehaviour
{
	//-------------------------------------------------------------------------
	// static member

	private static List<Constants.Tutorial.emId> s_endTutorial = new List<Constants.Tutorial.emId>( Constants.Tutorial.MaxCount ); // ラストまでプレイした
	/// <summary>
	/// Play counter read by CheckTutorial for _1 and _2; changed only through AddPlayCount and
	/// Reset.
	/// </summary>
	private static int s_playCount = 0;

	/// <summary>
	/// チュートリアルId.
	/// </summary>
	public Constants.Tutorial.emId tutorialId { get { return this.m_tutorialId; } }
	public int tutorialIndex { get { return ( int )m_tutorialId; } }

	public List<GuiButtonBlocker> disableButton { get { return this.m_disableButton; } }
	public List<GameObject> clearButton { get { return this.m_clearButton; } }

	public Action updater
	{
		set { this.m_updater = value; }
	}

	void OnEnable(){}
	void OnDisable(){}
	/// <summary>
	/// Runs the assigned updater each frame; a null updater does nothing.
	/// </summary>
	void Update(){ if(null != m_updater){ m_updater(); } }

	[SerializeField]
	private Constants.Tutorial.emId m_tutorialId;
	[SerializeField]
	private GameObject[] m_enableObject;
	[SerializeField]
	private GameObject[] m_disableObject;
	[SerializeField]
	private List<GuiButtonBlocker> m_disableButton;
	[SerializeField]
	private List<GameObject> m_clearButton;
	/// <summary>
	/// When set, EndTutorial chains to this step instead of recording completion.
	/// </summary>
	[SerializeField]
	private MenuTutorialControler m_nextTutorial = null;

	private Action m_updater = null;
	/// <summary>
	/// Callback given to StartTutorial; run once when the dialog's OK fires, then cleared.
	/// </summary>
	private Action m_action  = null;
	/// <summary>
	/// Components added to the clear buttons by CreateTrigger and destroyed by ClearTrigger.
	/// </summary>
	private List<UIButtonMessage> m_buttonMessage = new List<UIButtonMessage>();

	/// <summary>
	/// Guards both ends: a second StartTutorial, or an EndTutorial before start, returns early.
	/// </summary>
	private bool m_isStart = false;


	public void StartTutorial(){ this.StartTutorial( null ); }

	public void StartTutorial( Action action )
	{
		this.StartTutorial( action, true );
	}

	/// <summary>
	/// チュートリアル開始.
	/// </summary>
	public void StartTutorial( Action action, bool showPopup )
	{
		if( m_isStart ){ return; }

		if( showPopup )
		{
			MenuTutorialSystem.Instance.StartTutorial( m_tutorialId,
				  () => {
						if( 0 >= m_clearButton.Count ){ this.EndTutorial(); }
						if( null != m_action ){ m_action(); m_action = null; }
					});
		}
		this.SetVisible( true );
		// Passing false sets Blocked true on every listed button, while the clear buttons below
		// are unblocked.
		this.SetBlockButton( false );
		this.SetClearButton( true );
		// Clicking any clear button now calls Trigger_OnClick and ends the step.
		this.CreateTrigger( m_clearButton );

		m_action  = action;

		m_isStart = true;
	}

	/// <summary>
	/// チュートリアル終了.
	/// </summary>
	public void EndTutorial()
	{
		if( !m_isStart ){ return; }

		// Cleared first, so a nested call to EndTutorial returns early.
		m_isStart = false;

		this.SetVisible( false );
		this.SetBlockButton( true );
		this.ClearTrigger();

		if( null == m_nextTutorial )
		{
			// Only the last step of a chain records its id locally and asks MenuTutorialSystem to
			// send completion.
			s_endTutorial.Add( m_tutorialId );
			MenuTutorialSystem.Instance.UpdateComplete( m_tutorialId );
		}
		else
		{
			// SetVisible(false) deactivated this object, and Unity cannot start a coroutine on an
			// inactive GameObject, so it is reactivated first.
			this.gameObject.SetActive( true );
			this.StartCoroutine( NextTutorial( 0.5f ) );
		}
	}

	/// <summary>
	/// 次のチュートリアル.
	/// </summary>
	private IEnumerator NextTutorial( float seconds )
	{
		yield return new WaitForSeconds( seconds );
		m_nextTutorial.enabled = true;
		// Chained steps start without a dialog.
		m_nextTutorial.StartTutorial( null, false );
	}

	/// <summary>
	/// チュートリアルの条件チェック.
	/// </summary>
	public bool Check()
	{
		return CheckTutorial( m_tutorialId );
	}

	/// <summary>
	/// 表示設定.
	/// </summary>
	public void SetVisible( bool visible )
	{
		// The object and the enable list follow visible; the disable list is turned off in both
		// cases.
		this.gameObject.SetActive( visible );

		// Disable.
		if( null != m_disableObject )
		{
			for( int i = 0; i < m_disableObject.Length; i++ )
			{
				GameObject target = m_disableObject[ i ];
				if( null != target )
				{
					target.SetActive( false );
				}
			}
		}

		// Enable.
		if( null != m_enableObject )
		{
			for( int i = 0; i < m_enableObject.Length; i++ )
			{
				GameObject target = m_enableObject[ i ];
				if( null != target )
				{
					target.SetActive( visible );
				}
			}
		}
	}

	/// <summary>
	/// 全ボタンの有効化レベル設定.
	/// </summary>
	/// <param name="enable">有効の場合は true.</param>
	public void SetAllButton( bool enable )
	{
		this.SetBlockButton( enable );
		this.SetClearButton( enable );
	}

	/// <summary>
	/// ブロックボタンの有効化レベル設定.
	/// </summary>
	/// <param name="enable">有効の場合は true.</param>
	private void SetBlockButton( bool enable )
	{
		if( null != m_disableButton )
		{
			for( int i = 0; i < m_disableButton.Count; i++ )
			{
				GuiButtonBlocker target = m_disableButton[ i ];
				if( null != target )
				{
					// Blocked is the inverse of enable.
					target.Blocked = !enable;
				}
			}
		}
	}

	/// <summary>
	/// 解除ボタンの有効化レベル設定.
	/// </summary>
	/// <param name="enable">有効の場合は true.</param>
	private void SetClearButton( bool enable )
	{
		if( null != m_clearButton )
		{
			for( int i = 0; i < m_clearButton.Count; i++ )
			{
				GameObject root = m_clearButton[ i ];
				// Without includeInactive, only blockers on active objects under each root are
				// found; every root must be non-null.
				GuiButtonBlocker[] buttonBlocker = root.GetComponentsInChildren<GuiButtonBlocker>();
				if( null == buttonBlocker ){ continue; }

				for( int j = 0; j < buttonBlocker.Length; j++ )
				{
					buttonBlocker[ j ].Blocked = !enable;
				}
			}
		}
	}

	/// <summary>
	/// トリガー設定.
	/// </summary>
	private void CreateTrigger( List<GameObject> button )
	{
		if( null != button )
		{
			// Removes earlier triggers so that each button gets only one.
			this.ClearTrigger(); // 余計に設定しないように.

			for( int i = 0; i < button.Count; ++i )
			{
				UIButtonMessage target = button[ i ].AddComponent<UIButtonMessage>();
				target.target        = this.gameObject;
				target.functionName  = "Trigger_OnClick";
				target.trigger       = UIButtonMessage.Trigger.OnClick;
				m_buttonMessage.Add( target );
			}
		}
	}
	/// <summary>
	/// トリガー設定解除.
	/// </summary>
	private void ClearTrigger()
	{
		for( int i = 0; i < m_buttonMessage.Count; ++i )
		{
			// Unity destroys the components at the end of the frame.
			Destroy( m_buttonMessage[ i ] );
		}
		m_buttonMessage.Clear();
	}

	/// <summary>
	/// トリガークリック時.
	/// </summary>
	private void Trigger_OnClick( GameObject callerObject )
	{
		this.EndTutorial();
	}

	/// <summary>
	/// チュートリアルの表示条件チェック.
	/// </summary>
	static private bool CheckTutorial( Constants.Tutorial.emId id )
	{
		// Steps already complete on the server, or ended locally since the last Reset, are never
		// shown again.
		if( MenuTutorialSystem.Instance.IsDone( id ) ){ return false; }
		if( s_endTutorial.Contains( id ) ){ return false; }

		bool result = true;

		switch( id )
		{
		case Constants.Tutorial.emId._1:// - ガチャチュートリアル.
			// _1 is shown only before any play is counted.
			result &= ( s_playCount <= 0 );
			break;
		case Constants.Tutorial.emId._2:

			// The cost defaults to the chao wheel price; a ChaoRouletteCost campaign in session
			// replaces it with iContent.
			int cost = ServerInterface.ChaoWheelOptions.Cost;
			ServerCampaignData campaignData = ServerInterface.CampaignState.GetCampaign(Constants.Campaign.emType.ChaoRouletteCost);
			if (campaignData != null && campaignData.InSession()) { cost = campaignData.iContent; }

			result &= ( s_playCount >= 1 );
			result &= ( RingStorage.TotalBankedRings >= cost );
			break;
		case Constants.Tutorial.emId._3:
			int cost2 = ServerInterface.ChaoWheelOptions.Cost;
			ServerCampaignData campaignData2 = ServerInterface.CampaignState.GetCampaign(Constants.Campaign.emType.ChaoRouletteCost);
			if (campaignData2 != null && campaignData2.InSession()) { cost2 = campaignData2.iContent; }

			result &= ( RingStorage.TotalBankedRings >= cost2 );
			break;
		case Constants.Tutorial.emId._4:// - キャラ、チャオ、お店触れる.
			break;
		case Constants.Tutorial.emId._5:// - キャラの強化チュートリアル.
			// _5 needs _3 done, at least 500 banked rings and every character at level 1 or lower.
			result &= MenuTutorialSystem.Instance.IsDone( Constants.Tutorial.emId._3 );
			result &= ( 500 <= RingStorage.TotalBankedRings );
			for( int i = 0; i < (int)Characters.Type.End; ++i )
			{
				result &= ( 1 >= Belletra.DataMediator.GetOwnCharacterLevelByIndex(i) );
			}
			break;
		case Constants.Tutorial.emId._6:// - チャオの強化チュートリアル.
			result &= ( 500 <= RingStorage.TotalBankedRings );
			for( int i = 0; i < (int)Characters.Type.End; ++i )
			{
				result &= ( 1 >= Belletra.DataMediator.GetOwnCharacterLevelByIndex(i) );
			}
			break;
		case Constants.Tutorial.emId._7:// - ルーレットの説明チュートリアル.
			result &= MenuTutorialSystem.Instance.IsDone( Constants.Tutorial.emId._5 );
			// Needs at least one free spin; _7 also needs _5 done.
			result &= ( 0 < ServerInterface.WheelOptions.GetFreeNum() );
			break;
		case Constants.Tutorial.emId._8:// - ルーレット回す.
			result &= ( 0 < ServerInterface.WheelOptions.GetFreeNum() );
			break;
		case Constants.Tutorial.emId._9:
			// Non-short-circuit OR: true if any listed item is held, and all nine lookups run.
			result &= ( 0 < ServerInterface.PlayerState.GetNumItemById( 110000 ) )
					| ( 0 < ServerInterface.PlayerState.GetNumItemById( 110001 ) )
					| ( 0 < ServerInterface.PlayerState.GetNumItemById( 110002 ) )
					| ( 0 < ServerInterface.PlayerState.GetNumItemById( 110003 ) )
					| ( 0 < ServerInterface.PlayerState.GetNumItemById( 110004 ) )
					| ( 0 < ServerInterface.PlayerState.GetNumItemById( 110005 ) )
					| ( 0 < ServerInterface.PlayerState.GetNumItemById( 100000 ) )
					| ( 0 < ServerInterface.PlayerState.GetNumItemById( 100001 ) )
					| ( 0 < ServerInterface.PlayerState.GetNumItemById( 100002 ) );
			break;
		// Steps _10 to _20 have no extra condition, so they pass unless already done.
		case Constants.Tutorial.emId._10:
			break;
		case Constants.Tutorial.emId._11:
			break;
		case Constants.Tutorial.emId._12:
			break;
		case Constants.Tutorial.emId._13:
			break;
		case Constants.Tutorial.emId._14:
			break;
		case Constants.Tutorial.emId._15:
			break;
		case Constants.Tutorial.emId._16:
			break;
		case Constants.Tutorial.emId._17:
			break;
		case Constants.Tutorial.emId._18:
			break;
		case Constants.Tutorial.emId._19:
			break;
		case Constants.Tutorial.emId._20:
			break;
		// Ids outside the listed cases are never shown.
		default: return false;
		}

		return result;
	}

	static public void Reset()
	{
		// Clears both shared statics, so locally ended steps can pass CheckTutorial again.
		s_endTutorial.Clear();
		s_playCount = 0;
	}

	static public void AddPlayCount()
	{
		s_playCount++;
	}
}
