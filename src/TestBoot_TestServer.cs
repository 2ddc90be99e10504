/*
 * Server test screen built as a tree of menu pages. mOnGUI holds the page to draw, and each button
 * swaps it for a child page. Back on row 1 returns to the parent page, or, on the top page, raises
 * OnTestBootNextFlow from Server to Main. A swap takes effect on the next OnGUI call, because the
 * current page finishes drawing first. Enabling the screen always reopens the top page.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Belletra;

public class TestBoot_TestServer : TestBoot_TestBase
{
	string mLineId = "<LINE_USER_ID>";
	string mHspId = "<HSP_ID>";
	string mLineAuth = "debugToken";

	private System.Action mOnGUI;

	private string[] mTexts;

    public TestBoot_TestServer()
	{
	}

    //-------------------------------------------
    // [Monobehaviour]
    //-------------------------------------------
    private void Awake()
    {
		// Ten text slots are allocated once per component, not on each enable.
		mTexts = new string[10];
	}

    private void OnEnable()
    {
        // Cleared on every enable so the pages draw; while it is true OnGUI draws nothing.
        IsExecuting = false;
		
		mOnGUI = OnGUI_Main;
	}

    private void OnDisable()
    {
    }

    private void OnDestroy()
    {
    }

	private void OnGUI()
	{
		// While IsExecuting is set no page is drawn, so no button can change mOnGUI.
		if ( IsExecuting )
		{
			return;
		}

		if ( mOnGUI != null )
		{
			mOnGUI();
		}
	}
	/// <summary>
	/// Top page: Back is at column 0, row 1, then nine buttons fill two columns from row 2 to row
	/// 6, with Store alone in column 0.
	/// </summary>
	private void OnGUI_Main()
	{
		if ( CustomGUI.Button( ButtonRect( 0, 1 ), "Back" ) )
		{
			EventDispatch.GenerateEvent( TestBootState.TransitionFlowEventName, TestBootState.emFlow.Server, TestBootState.emFlow.Main );
		}

		// Each button only picks the next page; nothing is sent to the server from here.
		if ( CustomGUI.Button( ButtonRect( 0, 2 ), "Login" ) )  { mOnGUI = OnGUI_Login; }
		if ( CustomGUI.Button( ButtonRect( 1, 2 ), "Player" ) ) { mOnGUI = OnGUI_Player; }
		if ( CustomGUI.Button( ButtonRect( 0, 3 ), "Spin" ) ) { mOnGUI = OnGUI_Spin; } 
		if ( CustomGUI.Button( ButtonRect( 1, 3 ), "Game" ) ) { mOnGUI = OnGUI_Game; } 
		if ( CustomGUI.Button( ButtonRect( 0, 4 ), "Character" ) ) { mOnGUI = OnGUI_Character; } 
		if ( CustomGUI.Button( ButtonRect( 1, 4 ), "Leaderboard" ) ) { mOnGUI = OnGUI_LeaderBoard; } 
		if ( CustomGUI.Button( ButtonRect( 0, 5 ), "Friend" ) ) { mOnGUI = OnGUI_Friend; } 
		if ( CustomGUI.Button( ButtonRect( 1, 5 ), "Message" ) ) { mOnGUI = OnGUI_Message; } 
		if ( CustomGUI.Button( ButtonRect( 0, 6 ), "Store" ) ) { mOnGUI = OnGUI_Store; } 
	}

	/// <summary>
	/// Login page: Back returns to the top page, and three buttons open the login sub-pages.
	/// </summary>
	private void OnGUI_Login()
	{
		if ( CustomGUI.Button( ButtonRect( 0, 1 ), "Back" ) ) {
			mOnGUI = OnGUI_Main;
		}
		if ( CustomGUI.Button( ButtonRect( 0, 2 ), "Line Login" ) ) {
			mOnGUI = OnGUI_Login_LineLogin;
		}
		if ( CustomGUI.Button( ButtonRect( 1, 2 ), "Server Login" ) ) {
			mOnGUI = OnGUI_Login_GameServerLogin;
		}
		if ( CustomGUI.Button( ButtonRect( 0, 3 ), "Get Notice" ) ) {
			mOnGUI = OnGUI_Login_GetInfomation;
		}
	}

	private void OnGUI_Login_LineLogin()
	{

	}

	private void OnGUI_Login_GameServerLogin()
	{
	}

	private void OnGUI_Login_GetInfomation()
	{
	}

	/// <summary>
	/// Player page with one child page, for reading the player state.
	/// </summary>
	private void OnGUI_Player()
	{
		if ( CustomGUI.Button( ButtonRect( 0, 1 ), "Back" ) ) { mOnGUI = OnGUI_Main; }
		if ( CustomGUI.Button( ButtonRect( 0, 2 ), "Get PlayerState" ) ) { mOnGUI = OnGUI_Player_GetPlayerState; } 
	}

	private void OnGUI_Player_GetPlayerState()
	{
	}

	/// <summary>
	/// Spin page: row 2 has two child pages, one for fetching wheel options and one for committing
	/// a spin.
	/// </summary>
	private void OnGUI_Spin()
	{
		if ( CustomGUI.Button( ButtonRect( 0, 1 ), "Back" ) ) { mOnGUI = OnGUI_Main; }
		
		if ( CustomGUI.Button( ButtonRect( 0, 2 ), "Get WoF Options" ) ) {
			mOnGUI = OnGUI_Spin_GetWheelOptions;
		}
		if ( CustomGUI.Button( ButtonRect( 1, 2 ), "Commit WoF" ) ) {
			mOnGUI = OnGUI_Spin_CommitWheelSpin; 
		}
	}

	private void OnGUI_Spin_GetWheelOptions()
	{
	}

	private void OnGUI_Spin_CommitWheelSpin()
	{
	}

	/// <summary>
	/// Game page: child pages for starting an act and for posting results.
	/// </summary>
	private void OnGUI_Game()
	{
		if ( CustomGUI.Button( ButtonRect( 0, 1 ), "Back" ) ) { mOnGUI = OnGUI_Main; }

		if ( CustomGUI.Button( ButtonRect( 0, 2 ), "Act Start" ) ) { mOnGUI = OnGUI_Game_ActStart; }
		if ( CustomGUI.Button( ButtonRect( 1, 2 ), "Post Results" ) ) { mOnGUI = OnGUI_Game_PostGameResults; }
	}

	private void OnGUI_Game_ActStart()
	{
	}

	private void OnGUI_Game_PostGameResults()
	{
	}
	
	/// <summary>
	/// Character page with one child page, for upgrading a character.
	/// </summary>
	private void OnGUI_Character()
	{
		if ( CustomGUI.Button( ButtonRect(0, 1 ), "Back" ) ) { mOnGUI = OnGUI_Main; }
		if ( CustomGUI.Button( ButtonRect(0, 2 ), "Upgrade Character" ) ) { mOnGUI = OnGUI_Character_UpgradeCharacter; } 
	}

	private void OnGUI_Character_UpgradeCharacter()
	{
	}

	/// <summary>
	/// Leaderboard page: column 0 opens the daily list and column 1 the weekly list.
	/// </summary>
	private void OnGUI_LeaderBoard()
	{
		if ( CustomGUI.Button( ButtonRect(0, 1 ), "Back" ) ) { mOnGUI = OnGUI_Main; }
		if ( CustomGUI.Button( ButtonRect(0, 2 ), "Get Daily" ) ) { mOnGUI = OnGUI_LeaderBoard_GetLeaderboardEntries; }
		if ( CustomGUI.Button( ButtonRect(1, 2 ), "Get Weekly" ) ) { mOnGUI = OnGUI_LeaderBoard_GetWeeklyLeaderboardEntries; }
	}

	private void OnGUI_LeaderBoard_GetLeaderboardEntries()
	{
	}

	private void OnGUI_LeaderBoard_GetWeeklyLeaderboardEntries()
	{
	}

	/// <summary>
	/// Friend page: child pages for the friend list and for sending an invite.
	/// </summary>
	private void OnGUI_Friend()
	{
		if ( CustomGUI.Button( ButtonRect(0, 1 ), "Back" ) ) { mOnGUI = OnGUI_Main; }
		if ( CustomGUI.Button( ButtonRect(0, 2 ), "Get Friend List" ) ) {
			mOnGUI = OnGUI_Friend_GetFriendList;
		}
		if ( CustomGUI.Button( ButtonRect(1, 2 ), "Send Invite" ) ) {
			mOnGUI = OnGUI_Friend_SendInvite;
		}
	}

	// Friendリスト関連テスト
	private void OnGUI_Friend_GetFriendList()
	{
	}

	private void OnGUI_Friend_SendInvite()
	{
	}

	/// <summary>
	/// Message page with three child pages; the Send Message button opens OnGUI_Message_SendEnergy.
	/// </summary>
	private void OnGUI_Message()
	{
		if ( CustomGUI.Button( ButtonRect(0, 1 ), "Back" ) ) { mOnGUI = OnGUI_Main; }
		if ( CustomGUI.Button( ButtonRect(0, 2 ), "Send Message" ) ) {
			mOnGUI = OnGUI_Message_SendEnergy;
		}
		if ( CustomGUI.Button( ButtonRect(1, 2 ), "Get Message List" ) ) {
			mOnGUI = OnGUI_Message_GetMessageList;
		}
		if ( CustomGUI.Button( ButtonRect(0, 3 ), "Update Message" ) ) {
			mOnGUI = OnGUI_Message_UpdateMessage;
		}
	}

	private void OnGUI_Message_SendEnergy()
	{
	}

	private void OnGUI_Message_GetMessageList()
	{
	}

	private void OnGUI_Message_UpdateMessage()
	{
	}

	/// <summary>
	/// Store page with one Purchase child page.
	/// </summary>
	private void OnGUI_Store()
	{
		if ( CustomGUI.Button( ButtonRect(0, 1 ), "Back" ) ) { mOnGUI = OnGUI_Main; }

		if ( CustomGUI.Button( ButtonRect(0, 2 ), "Purchase" ) ) {
			mOnGUI = OnGUI_Store_Purchase;
		}
	}

	private void OnGUI_Store_Purchase()
	{
	}
}
