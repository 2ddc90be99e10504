using System;
using System.Collections.Generic;
using UnityEngine;
using Belletra;

/// <summary>
/// Singleton that opens menu tutorial dialogs and tracks pending completion requests to the server.
/// </summary>
public class MenuTutorialSystem : MonoBehaviour
{
	//-------------------------------------------------------------------------
	// static member
	private static MenuTutorialSystem s_instance = null;
	public static MenuTutorialSystem Instance { get { return MenuTutorialSystem.s_instance; } }

	//-------------------------------------------------------------------------
	// member

	/// <summary>
	/// チュートリアルを開始.
	/// </summary>
	public void StartTutorial( Constants.Tutorial.emId id, Action callback )
	{
		this.StartTutorial((int)id, callback);
	}

	/// <summary>
	/// チュートリアルを開始.
	/// </summary>
	public void StartTutorial( int id, Action callback )
	{
		// Invalid while a run is in progress; game finish or suspend makes it valid again.
		if( !m_isValid ){ return; }
		// Ids outside 0 to MaxCount-1 are ignored.
		if( 0 > id || Constants.Tutorial.MaxCount <= id ){ return; }

		// Dialog.
		MenuTutorialWindow window = PopupBase.Create<MenuTutorialWindow>( DialogStack.Type.MenuTutorial );
		window.SetContent( id );
		window.TriggerOkButton =
			() => {
				// Induced tutorials are completed elsewhere, so the OK button does not report
				// them.
				if( !Constants.Tutorial.IsInduce(id) ) // チュートリアル完了を誘発するものは `StartTutorial()` からコールせずに. (GUI触ったとき、ホーム戻る、とか)
				{
					this.UpdateComplete( id );
				}
				if( null != callback )
				{
					callback( );
				}
			};
	}

	/// <summary>
	/// チュートリアル完了の更新.
	/// </summary>
	public void UpdateComplete( Constants.Tutorial.emId id )
	{
		this.UpdateComplete( ( int )id );
	}

	/// <summary>
	/// チュートリアル完了の更新.
	/// </summary>
	public void UpdateComplete( int id )
	{
		// Sends to the server only if the tutorial is not already complete and not sent already
		// (a step's OK and its end both ask), which avoids duplicate requests.
		if( !this.IsDone(id) && !m_sentIds.Contains(id) )
		{
			m_sentIds.Add( id );
			EventDispatch.GenerateEvent( "ServerSetTutorialComplete", id );
		}
	}

	/// <summary>
	/// チュートリアル更新中か判定.
	/// </summary>
	public bool IsUpdating()
	{
		return ( 0 < m_numUpdating );
	}

	/// <summary>
	/// 指定のチュートリアルが完了しているか判定.
	/// </summary>
	public bool IsDone( Constants.Tutorial.emId id )
	{
		return this.IsDone( ( int )id );
	}

	/// <summary>
	/// 指定のチュートリアルが完了しているか判定.
	/// </summary>
	public bool IsDone( int id )
	{
		return ServerInterface.TutorialState.IsComplete( id );
	}

	public bool IsComplete()
	{
		return this.IsDone( Constants.Tutorial.emId._9 );
	}

	//-------------------------------------------------------------------------
	void Awake()
	{
		s_instance = this;
		m_isValid  = true;
	}
	void Start()
	{
		EventDispatch.RegisterInterest( "OnRunningStart", s_instance );
		EventDispatch.RegisterInterest( "OnGameFinished", s_instance ); // リザルトからはハンドルしないため.
		EventDispatch.RegisterInterest( "OnGameSuspended", s_instance );
		EventDispatch.RegisterInterest( "ServerSetTutorialComplete", s_instance );
		EventDispatch.RegisterInterest( "ServerSetTutorialComplete_Succeeded", s_instance );
		EventDispatch.RegisterInterest( "ServerSetTutorialComplete_Failed", s_instance );
	}

	private void Event_OnRunningStart()
	{
		m_isValid = false;

	}
	private void Event_OnGameFinished()
	{
		m_isValid = true;
	}
	private void Event_OnGameSuspended()
	{
		this.Event_OnGameFinished();
	}
	private void Event_ServerSetTutorialComplete( int tutorialId )
	{
		// Each request raises the count; success or failure lowers it, so IsUpdating is true while
		// any request is pending.
		this.m_numUpdating++;
	}
	private void Event_ServerSetTutorialComplete_Succeeded()
	{
		this.m_numUpdating--;
	}
	/// <summary>
	/// A failure also lowers the count, so a failed request does not leave IsUpdating stuck true,
	/// and lets the tutorials sent be sent again.
	/// </summary>
	private void Event_ServerSetTutorialComplete_Failed
	(
		ServerInterface.StatusCode statusCode
	)
	{
		this.m_numUpdating--;
		this.m_sentIds.Clear();
	}

	private bool m_isValid = false; // Mainから制御
	private int  m_numUpdating = 0;
	private List<int> m_sentIds = new List<int>();

	//-------------------------------------------------------------------------
	// member
	/// <summary>
	/// チュートリアルのキャプション用テキストを格納. [ テキストハッシュ : 言語キー ]
	/// </summary>
	public static readonly Dictionary<int, string> CaptionTextIdDic = new Dictionary<int, string>()
	{
		{1 , "" },
		{2 , "" },
		{3 , "" },
		{4 , "" },
		{5 , "" },
		{6 , "" },
		{7 , "" },
		{8 , "" },
		{9 , "" },
		{10, "" },
		{11, "" },
		{12, "" },
		{13, "" },
		{14, "" },
		{15, "" },
		{16, "" },
		{17, "" },
		{18, "" },
		{19, "" },
		{20, "" },
	};
	/// <summary>
	/// チュートリアルのメッセージ用テキストを格納. [ テキストハッシュ : 言語キー ]
	/// </summary>
	public static readonly Dictionary<int, string> MessageTextIdDic = new Dictionary<int, string>()
	{
		{1 , "TUTORIAL_MENU01" },
		{2 , "TUTORIAL_MENU03" },
		{3 , "TUTORIAL_MENU15" },
		{4 , "TUTORIAL_MENU16" },
		{5 , "TUTORIAL_MENU17" },
		{6 , "TUTORIAL_MENU18" },
		{7 , "TUTORIAL_MENU19" },
		{8 , "TUTORIAL_MENU11" },
		{9 , "TUTORIAL_MENU02" },
		{10, "TUTORIAL_MENU00" },
		{11, "TUTORIAL_MENU09" },
		{12, "TUTORIAL_MENU06" },
		{13, "TUTORIAL_MENU10" },
		{14, "TUTORIAL_MENU12" },
		{15, "TUTORIAL_MENU13" },
		{16, "TUTORIAL_MENU14" },
		{17, "TUTORIAL_MENU08" },
		{18, "TUTORIAL_MENU07" },
		{19, "TUTORIAL_MENU05" },
		{20, "TUTORIAL_MENU04" },
	};
}
