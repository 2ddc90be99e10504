/*
 * Runs the friends pages from start to finish: each test calls Start with page arguments, and
 * optionally a function that edits a copy of the server data, which logs a guest into a
 * FriendsScene and registers this instance for four events whose handlers append short strings to
 * m_heard. Tests open pages through MenuStack, drive clicks and popup buttons with command
 * strings, wait with RunUntil, and assert on row texts, popup texts, m_heard and what Logged
 * captures from Console. Start must run before Dispose in every test, because Dispose uses
 * m_scene.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The friends pages of the README in the friends scene, logged in against the stand-in: invites,
	/// energy requests through a row's relay, the game friends, the messages, the weekly leaderboard,
	/// last week's ranking and sharing.
	/// </summary>
	public class FriendsTests : IDisposable
	{
		/// <summary>
		/// Invite page: a list whose rows come from the InviteRow template, each row's invite
		/// button sending Trigger_Invite to its own row, plus three incentive entries with digits
		/// and a completion sprite that the invite test checks.
		/// </summary>
		private static readonly string[] InvitePage =
		{
			"!Menu/Invite=GuiTrigger", "Templates/InviteRow=UIDragPanelContents,UIDragCamera,InviteListItemProperties",
			"Templates/InviteRow/m_nameLabel/m_sysLabel=UISysFontLabel", "Templates/InviteRow/m_nameLabel/m_label=UILabel",
			"Templates/InviteRow/m_infoObj/m_inviteButton=UIButtonMessage", "Templates/InviteRow/m_infoObj/m_inviteButton:target=Templates/InviteRow",
			"Templates/InviteRow/m_infoObj/m_inviteButton:functionName=Trigger_Invite", "Menu/Invite/List=MenuNewInviteFriends,UIGrid",
			"Menu/Invite/List:m_entryTemplate=Templates/InviteRow", "Menu/Invite/List/m_draggableCamera=UIDraggableCamera,UIDraggableCameraHit,UIViewport",
			"Menu/Invite/List:m_incentiveList[2]=", "Menu/Invite/List/m_incentiveList[0]/mDigit_1=DigitProperties",
			"Menu/Invite/List/m_incentiveList[1]/mDigit_4=DigitProperties", "Menu/Invite/List/m_incentiveList[2]/mDigit_1=DigitProperties",
			"Menu/Invite/List/m_incentiveList[0]/mUiComplete=UISprite", "Menu/Invite/List/m_incentiveList[1]/mUiComplete=UISprite",
			"Menu/Invite/List/m_incentiveList[2]/mUiComplete=UISprite"
		};

		/// <summary>
		/// Row template shared by the energy request and share pages; its ListItem_Button is what
		/// those tests click inside rows named like "001 item".
		/// </summary>
		private static readonly string[] FriendRow =
		{
			"Templates/FriendRow=UIDragPanelContents,UIDragCamera", "Templates/FriendRow/ListItem_Avatar=UITexture", "Templates/FriendRow/ListItem_Label=UILabel",
			"Templates/FriendRow/ListItem_Button=ChlidClickPassToParent", "Templates/FriendRow/ListItem_Share", "Templates/FriendRow/ListItem_Invite"
		};

		/// <summary>
		/// The shared row entries come first, then the page, its list and the list's template
		/// reference.
		/// </summary>
		private static readonly string[] RequestEnergyPage = FriendRow.Concat( new[]
		{
			"!Menu/RequestEnergy=GuiTrigger", "Menu/RequestEnergy/List=MenuFriendsRequestEnergy,UIGrid,UIDraggablePanel",
			"Menu/RequestEnergy/List:m_entryTemplate=Templates/FriendRow"
		} ).ToArray();

		private static readonly string[] SharePage = FriendRow.Concat( new[]
		{
			"!Menu/Share=GuiTrigger", "Menu/Share/List=MenuShareWithFriends,UIGrid,UIDraggablePanel", "Menu/Share/List:m_entryTemplate=Templates/FriendRow"
		} ).ToArray();

		private static readonly string[] MessagesPage =
		{
			"!Menu/Messages=GuiTrigger", "Templates/MessageRow=UIDragPanelContents,UIDragCamera,MessageListItemProperties",
			"Templates/MessageRow/m_receiveBtn=ChlidClickPassToParent", "Templates/MessageRow/m_receiveBtn:m_eventName=OnFriendMessageListItemAction",
			"Templates/MessageRow/m_messageLabel/m_sysLabel=UISysFontLabel", "Templates/MessageRow/m_messageLabel/m_label=UILabel",
			"Menu/Messages/List=MenuMessages,UIGrid", "Menu/Messages/List:m_entryTemplate=Templates/MessageRow",
			"Menu/Messages/List/m_draggableCamera=UIDraggableCamera,UIDraggableCameraHit,UIViewport"
		};

		private static readonly string[] WeeklyPage =
		{
			"!Menu/Weekly=GuiTrigger", "Templates/RankRow=UIDragPanelContents,UIDragCamera,LeaderboardListItemProperties",
			"Templates/RankRow/m_nameLabel/m_sysLabel=UISysFontLabel", "Templates/RankRow/m_nameLabel/m_label=UILabel",
			"Menu/Weekly/List=MenuWeeklyLeaderboard,UIGrid,UIDraggablePanel", "Menu/Weekly/List:m_entryTemplate=Templates/RankRow"
		};

		/// <summary>
		/// One constant for the template path, so the many paths into this row stay in step.
		/// </summary>
		private const string GameFriendRow = "Templates/GameFriendRow";

		/// <summary>
		/// The row's request button and sent icon exist as children and are also set as the row's
		/// fields, which the game friends test reads through the row paths.
		/// </summary>
		private static readonly string[] GameFriendsPage =
		{
			"!Templates", GameFriendRow + "=UIDragPanelContents,UIDragCamera,LeaderboardListItemProperties", GameFriendRow + "/m_nameLabel/m_sysLabel=UISysFontLabel",
			GameFriendRow + "/m_nameLabel/m_label=UILabel", GameFriendRow + "/m_infoObj/m_requestEnergyBtn=UIButtonMessage",
			GameFriendRow + "/m_infoObj/m_requestEnergyBtn:target=" + GameFriendRow, GameFriendRow + "/m_infoObj/m_requestEnergyBtn:functionName=Trigger_RequestEnergy",
			GameFriendRow + ":m_requestEnergyBtn=" + GameFriendRow + "/m_infoObj/m_requestEnergyBtn", GameFriendRow + "/m_infoObj/m_energySentIcon",
			GameFriendRow + ":m_energySentIcon=" + GameFriendRow + "/m_infoObj/m_energySentIcon", "!Menu/GameFriends=GuiTrigger",
			"Menu/GameFriends/List=MenuGameFriends,UIGrid", "Menu/GameFriends/List:m_entryTemplate=" + GameFriendRow,
			"Menu/GameFriends/List/m_draggableCamera=UIDraggableCamera,UIDraggableCameraHit,UIViewport", "Menu/GameFriends/List/m_noFriendLabel=UILabel"
		};

		// The leaderboard page's rows and badge, and last week's ranking popups.
		private static readonly string[] RankingPopups =
		{
			"Leaderboards=UIGrid", "Leaderboards/m_entryTemplate=LeaderboardListItemProperties", "Leaderboards/m_entryTemplate/m_nameLabel/m_sysLabel=UISysFontLabel",
			"Leaderboards/m_entryTemplate/m_nameLabel/m_label=UILabel", "Leaderboards/m_draggableCamera=UIDraggableCamera,UIDraggableCameraHit,UIViewport",
			"Leaderboards/m_messageBadge/Count=UILabel", "!Dialogs/TapNext=GuiTrigger,PopupTapNext", "!Dialogs/RankingPopup=GuiTrigger,PopupRanking",
			"Dialogs/RankingPopup/m_name/m_sysLabel=UISysFontLabel", "Dialogs/RankingPopup/m_name/m_label=UILabel", "Dialogs/RankingPopup/m_scoreImage=NumImage",
			"Dialogs/RankingPopup/m_scoreImage:m_spriteImage[4]=", "Dialogs/RankingPopup/m_scoreImage:m_spriteNameFormat=num_{0}"
		};

		/// <summary>
		/// Filled by the four Event_ handlers in the order the events arrive; tests compare the
		/// whole sequence, so an extra or missing event fails them.
		/// </summary>
		private readonly List<string> m_heard = new List<string>();
		private FriendsScene m_scene;

		public void Dispose()
		{
			// The same four names Start registers; EventDispatch is static, so without this a
			// finished test would still hear later tests' events.
			foreach ( string name in new[] { "ServerSendInvite", "ServerSendMessage", "ServerUpdateMessage", "SPSendMessage_Success" } )
			{
				EventDispatch.UnregisterInterest( name, this );
			}
			m_scene.Dispose();
		}

		/// <summary>
		/// The scene is logged in before these events are registered, so events raised during login
		/// never reach m_heard.
		/// </summary>
		private void Start( string[] page, Action<string> changeData = null )
		{
			m_scene = new FriendsScene( page, changeData );
			foreach ( string name in new[] { "ServerSendInvite", "ServerSendMessage", "ServerUpdateMessage", "SPSendMessage_Success" } )
			{
				EventDispatch.RegisterInterest( name, this );
			}
		}

		/// <summary>
		/// Records the invited friend, e.g. "invite 20000001".
		/// </summary>
		private void Event_ServerSendInvite( string friendId )
		{
			m_heard.Add( "invite " + friendId );
		}

		/// <summary>
		/// Records only the message type and friend id, e.g. "RequestEnergy 20000001"; the two
		/// flags are not kept.
		/// </summary>
		private void Event_ServerSendMessage( string friendId, ServerMessageEntry.MessageType messageType, bool evocationPlayer, bool talkSend )
		{
			m_heard.Add( messageType + " " + friendId );
		}

		/// <summary>
		/// Records message id and operator message id; an operator id of int.MinValue shows as
		/// "claim 11 -2147483648".
		/// </summary>
		private void Event_ServerUpdateMessage( int messageId, int operatorMessageId, long serverTime, ServerMessageEntry.MessageState state )
		{
			m_heard.Add( "claim " + messageId + " " + operatorMessageId );
		}

		/// <summary>
		/// Records each successful messenger send, which lets tests tell messenger sends apart from
		/// server messages.
		/// </summary>
		private void Event_SPSendMessage_Success()
		{
			m_heard.Add( "messenger" );
		}

		/// <summary>Shows the page, as a button that moves to it would.</summary>
		private void Open( string page )
		{
			MenuStack.MoveToPage( FriendsScene.Find( page ).GetComponent<GuiTrigger>(), false );
			m_scene.Run( "frames 30" );
		}

		/// <summary>
		/// Each command is followed by 30 frames; where an exact frame count matters, as with
		/// frames 1800, tests call m_scene.Run directly.
		/// </summary>
		private void Run( string command )
		{
			m_scene.Run( command );
			m_scene.Run( "frames 30" );
		}

		[Fact]
		public void InviteAsksSendsAndRaisesTheCountWithItsRewardsAndTheRowGoes()
		{
			Start( InvitePage );
			Open( "Menu/Invite" );
			Assert.Equal( "Choose a nickname.", FriendsScene.PopupText() );
			Run( "send Dialogs/MessagePopup Trigger_OkButton" );
			// The rows arrive from the server only after the nickname popup is dismissed, so the
			// test waits for both before asserting.
			m_scene.RunUntil( () => FriendsScene.Rows( "Menu/Invite/List", "m_nameLabel" ).Length == 2 );
			Assert.Equal( new[] { "Mika", "Noa" }, FriendsScene.Rows( "Menu/Invite/List", "m_nameLabel" ) );
			Assert.Equal( "Invite to get 5 red star rings!", FriendsScene.Text( "Menu/Invite/List/item_000000/m_guidLabel" ) );
			Assert.Equal( "1 / 2", FriendsScene.Text( "Menu/Invite/List/m_friendNumLabel" ) );

			// item_000000 is the first row, Mika's, so the invite goes to Mika's friend id.
			Run( "click Menu/Invite/List/item_000000/m_infoObj/m_inviteButton" );
			Assert.Equal( "Invite this friend? A message will be sent.", FriendsScene.PopupText() );
			Run( "send Dialogs/MessagePopup Trigger_OkButton" );
			m_scene.RunUntil( () => FriendsScene.IsActive( "Dialogs/RewardPopup" ) );

			Assert.Equal( new[] { "invite 20000001" }, m_heard );
			// The invited friend's row is taken off the list and Noa's stays.
			Assert.Equal( new[] { "Noa" }, FriendsScene.Rows( "Menu/Invite/List", "m_nameLabel" ) );
			Assert.Equal( "You got Red Star Rings x5.", FriendsScene.Text( "Dialogs/RewardPopup/m_label" ) );
			// OK on the first reward brings up the next reward in the same popup, so the label
			// changes from the red star rings to the rings.
			Run( "send Dialogs/RewardPopup Trigger_OkButton" );
			Assert.Equal( "You got Rings x3000.", FriendsScene.Text( "Dialogs/RewardPopup/m_label" ) );
			// The invite count goes from 1 to 2 and the target shown changes from 2 to 5; the
			// second incentive is marked complete and the third is not.
			Assert.Equal( "2 / 5", FriendsScene.Text( "Menu/Invite/List/m_friendNumLabel" ) );
			Assert.True( FriendsScene.IsActive( "Menu/Invite/List/m_incentiveList[1]/mUiComplete" ) );
			Assert.False( FriendsScene.IsActive( "Menu/Invite/List/m_incentiveList[2]/mUiComplete" ) );
			Assert.True( ServerInterface.TutorialState.IsComplete( 21 ) );
		}

		[Fact]
		public void InviteWithMessagesOffWarnsSendsNothingAndKeepsTheRow()
		{
			Start( InvitePage );
			// Set after Start, so login has already finished; the invite confirmation is where the
			// turned-off flag takes effect here.
			SettingParam.Instance.talkFlag = false;
			Open( "Menu/Invite" );
			Run( "send Dialogs/MessagePopup Trigger_OkButton" );
			m_scene.RunUntil( () => FriendsScene.Rows( "Menu/Invite/List", "m_nameLabel" ).Length == 2 );
			Run( "click Menu/Invite/List/item_000000/m_infoObj/m_inviteButton" );
			Assert.Equal( "Turn on messages in the settings to invite friends.", FriendsScene.PopupText() );
			Run( "send Dialogs/MessagePopup Trigger_OkButton" );

			// No invite event at all, and the row and its button stay, so the warning stops the
			// invite before anything is sent.
			Assert.Empty( m_heard );
			Assert.Equal( new[] { "Mika", "Noa" }, FriendsScene.Rows( "Menu/Invite/List", "m_nameLabel" ) );
			Assert.True( FriendsScene.IsActive( "Menu/Invite/List/item_000000/m_infoObj/m_inviteButton" ) );
		}

		[Fact]
		public void RequestEnergyListsTheFriendWhoDoesNotPlayAndARowTapThroughTheRelayAsksHim()
		{
			Start( RequestEnergyPage );
			Open( "Menu/RequestEnergy" );
			// Right after login the guest has no messenger friends, so the list opens empty.
			Assert.Empty( FriendsScene.Rows( "Menu/RequestEnergy/List", "ListItem_Label" ) );
			// The guest's page maps it to a messenger account; its friends show when the page opens again.
			m_scene.RunUntil( () => SocialPlatform.Friends.Count > 0 );
			// Going to another page and back makes the list build again with the friends that have
			// now arrived.
			Open( "Menu/m_firstStartPage" );
			Open( "Menu/RequestEnergy" );
			Assert.Equal( new[] { "Mika" }, FriendsScene.Rows( "Menu/RequestEnergy/List", "ListItem_Label" ) );

			Run( "click Menu/RequestEnergy/List/001 item/ListItem_Button" );
			Assert.Equal( "Ask this friend for energy?", FriendsScene.PopupText() );
			// Logged captures what the messenger send writes to Console while the confirmation
			// runs.
			string sent = Logged( () =>
			{
				Run( "send Dialogs/MessagePopup Trigger_OkButton" );
				// Waits for both the server message event and the messenger success, in that
				// order, before checking the log.
				m_scene.RunUntil( () => m_heard.Count == 2 );
			} );

			Assert.Contains( "HSPLine message to 20000001: Please send me some energy! (Energy request)", sent );
			Assert.Equal( new[] { "RequestEnergy 20000001", "messenger" }, m_heard );
			// After the request is sent, Mika's row leaves the list.
			Assert.Empty( FriendsScene.Rows( "Menu/RequestEnergy/List", "ListItem_Label" ) );
		}

		[Fact]
		public void GameFriendsCountAnEnergyRequestDownFromTheServersTimeOfTheReply()
		{
			Start( GameFriendsPage );
			Open( "Menu/GameFriends" );
			// The score label stays empty until the friends' data arrives, so the test waits for
			// any text before comparing.
			m_scene.RunUntil( () => FriendsScene.Text( "Menu/GameFriends/List/item_000001/m_scoreLabel" ) != "" );
			Assert.Equal( "2 h 30 min", FriendsScene.Text( "Menu/GameFriends/List/item_000001/m_scoreLabel" ) );
			// item_000001 already has a request pending from the list data, so its sent icon shows
			// next to the remaining time.
			Assert.True( FriendsScene.IsActive( "Menu/GameFriends/List/item_000001/m_infoObj/m_energySentIcon" ) );

			// A minute on the page: the new request counts from its reply, not from the list's.
			m_scene.Run( "frames 1800" );
			// item_000000 has no pending request, so its request button is clicked and confirmed.
			Run( "click Menu/GameFriends/List/item_000000/m_infoObj/m_requestEnergyBtn" );
			Run( "send Dialogs/MessagePopup Trigger_OkButton" );
			Assert.True( FriendsScene.IsActive( "Menu/GameFriends/List/item_000000/m_infoObj/m_energySentIcon" ) );
			Assert.Equal( "23 h 59 min", FriendsScene.Text( "Menu/GameFriends/List/item_000000/m_scoreLabel" ) );
		}

		/// <summary>Opens the leaderboard after a login that says last week's rank is to be shown, the player's grade as given, and waits for the tap popup.</summary>
		private void OpenLastWeeksRanking( string grade )
		{
			Start( RankingPopups, data =>
			{
				// Flips isBeforeRank in the copied login reply, so the login reports that last
				// week's rank is still to be shown.
				string login = Path.Combine( data, "action", "Login", "login.json" );
				File.WriteAllText( login, File.ReadAllText( login ).Replace( "\"isBeforeRank\": false", "\"isBeforeRank\": true" ) );
				string board = Path.Combine( data, "action", "Leaderboard", "getWeeklyLeaderboardEntries.json" );
				// Both Replace calls need the data file's text exactly, spaces included; if it
				// does not match, the copy stays unchanged without any error.
				File.WriteAllText( board, File.ReadAllText( board ).Replace( "\"grade\": 3, \"gradeChanged\"", "\"grade\": " + grade + ", \"gradeChanged\"" ) );
			} );
			Open( "Leaderboards" );
			m_scene.RunUntil( () => FriendsScene.IsActive( "Dialogs/TapNext" ) );
			Assert.Equal( "Last week", FriendsScene.Text( "Leaderboards/m_titleLabel" ) );
			// Uses m_scene.Run with no extra frames, so each caller chooses how long to wait for
			// what follows the tap.
			m_scene.Run( "send Dialogs/TapNext Trigger_OkButton" );
		}

		[Fact]
		public void LastWeeksRankingCountsTheScoreUpThenShowsThePrizeAndTheResetBringsThisWeek()
		{
			OpenLastWeeksRanking( "3" );
			m_scene.RunUntil( () => FriendsScene.IsActive( "Dialogs/RankingPopup" ) );
			Assert.Equal( "Guest", FriendsScene.Text( "Dialogs/RankingPopup/m_name" ) );
			// With grade 3 kept, the rank sprite name carries that grade.
			Assert.Equal( "icon_rank_3", FriendsScene.Find( "Dialogs/RankingPopup/m_rankSprite" ).GetComponent<UISprite>().spriteName );
			Assert.False( FriendsScene.IsActive( "Dialogs/RankingPopup/m_message" ) );
			// The prize message appears only after the score has finished counting up, so the test
			// waits a second time.
			m_scene.RunUntil( () => FriendsScene.IsActive( "Dialogs/RankingPopup/m_message" ) );
			Assert.Equal( "You got Rings x1000.", FriendsScene.Text( "Dialogs/RankingPopup/m_message" ) );
			// Images 4 down to 0 are read most significant first, and Substring(4) drops the
			// "num_" prefix of m_spriteNameFormat; sprites num_4, num_8, num_2, num_0, num_0 give
			// "48200".
			string score = string.Concat( Enumerable.Range( 0, 5 ).Reverse()
				.Select( i => FriendsScene.Find( "Dialogs/RankingPopup/m_scoreImage/m_spriteImage[" + i + "]" ).GetComponent<UISprite>().spriteName.Substring( 4 ) ) );
			Assert.Equal( "48200", score );

			Run( "send Dialogs/RankingPopup Trigger_OkButton" );
			Assert.Equal( "The ranking has been reset.", FriendsScene.PopupText() );
			Run( "send Dialogs/MessagePopup Trigger_OkButton" );
			// The title switches only when this week's entries are back, so the test waits for it.
			m_scene.RunUntil( () => FriendsScene.Text( "Leaderboards/m_titleLabel" ) == "This week" );
			Assert.Equal( "This week", FriendsScene.Text( "Leaderboards/m_titleLabel" ) );
			// After the reset, the setting state no longer says last week's rank is to be shown.
			Assert.False( ServerInterface.SettingState.CheckBeforeRank() );
		}

		[Fact]
		public void LastWeeksRankWithNoPrizeGoesFromTheTapToTheResetMessageAtOnce()
		{
			// Grade 4 gives no prize according to the test's name, so no ranking popup is expected
			// and the reset message follows the tap at once.
			OpenLastWeeksRanking( "4" );
			m_scene.RunUntil( () => FriendsScene.PopupText() != null );
			Assert.Equal( "The ranking has been reset.", FriendsScene.PopupText() );
			Assert.False( FriendsScene.IsActive( "Dialogs/RankingPopup" ) );
		}

		[Fact]
		public void ShareConfirmsAndSendsTheScoreOrTheRankToTheChosenFriend()
		{
			Start( SharePage );
			m_scene.MapGuest();
			// ScoreTracker is static; Reset clears earlier tests' scores before setting 70000
			// against a previous best of 60000.
			ScoreTracker.Reset();
			ScoreTracker.AddScore( ScoreTracker.Score.Distance, 70000 );
			ScoreTracker.PreviousHighScore = 60000;
			Open( "Menu/Share" );
			Assert.Equal( new[] { "Aki", "Kai", "Mika" }, FriendsScene.Rows( "Menu/Share/List", "ListItem_Label" ) );

			Run( "click Menu/Share/List/001 item/ListItem_Button" );
			Assert.Equal( "Share this with your friends?", FriendsScene.PopupText() );
			string scoreSent = Logged( () => Run( "send Dialogs/MessagePopup Trigger_OkButton" ) );
			// s_shareType is static and decides which text the confirmation and the message use;
			// it is put back to NewScore afterwards so other tests do not see NewRank.
			MenuShareWithFriends.s_shareType = MenuShareWithFriends.ShareType.NewRank;
			Run( "click Menu/Share/List/002 item/ListItem_Button" );
			Assert.Equal( "Tell this friend about your new rank?", FriendsScene.PopupText() );
			string rankSent = Logged( () => Run( "send Dialogs/MessagePopup Trigger_OkButton" ) );
			MenuShareWithFriends.s_shareType = MenuShareWithFriends.ShareType.NewScore;

			Assert.Contains( "HSPLine message to 10000002: My new high score is 70,000! (New high score)", scoreSent );
			// Kai's 65,500 lies between the last high score and this one: he was beaten.
			Assert.Contains( "HSPLine message to 10000003: I beat your score with 70,000 points! (New rank)", rankSent );
			// Only two messenger successes and no ServerSendMessage event, so both shares go out
			// through the messenger alone.
			Assert.Equal( new[] { "messenger", "messenger" }, m_heard );
		}

		/// <summary>What the run writes to the log.</summary>
		private static string Logged( Action run )
		{
			// The current writer is kept so it can be put back after the run.
			TextWriter output = Console.Out;
			StringWriter logged = new StringWriter();
			Console.SetOut( logged );
			try
			{
				run();
			}
			finally
			{
				// Restored in finally, so a run that throws still leaves Console writing where it
				// did before.
				Console.SetOut( output );
			}
			// Holds everything written while redirected, including what the frames run inside the
			// action wrote.
			return logged.ToString();
		}

		[Fact]
		public void MessagesListTheUnlapsedOnesAndAClaimAndAcceptAllTakeThemOff()
		{
			// The accept all button is added only for the tests that need it; it sends
			// Trigger_AcceptAll to the list.
			Start( MessagesPage.Concat( new[] { "Menu/Messages/AcceptAll=UIButtonMessage", "Menu/Messages/AcceptAll:target=Menu/Messages/List",
				"Menu/Messages/AcceptAll:functionName=Trigger_AcceptAll" } ).ToArray() );
			Open( "Menu/Messages" );
			m_scene.RunUntil( () => FriendsScene.Rows( "Menu/Messages/List", "m_messageLabel" ).Length == 4 );
			Assert.Equal( new[] { "Welcome", "Aki sent you energy.", "Mika asks you for Energy.", "Aki sent you Rings." },
				FriendsScene.Rows( "Menu/Messages/List", "m_messageLabel" ) );

			// item_000001 is the second row, Aki's energy present, which goes straight to a
			// present popup.
			Run( "click Menu/Messages/List/item_000001/m_receiveBtn" );
			m_scene.RunUntil( () => FriendsScene.IsActive( "Dialogs/PresentPopup" ) );
			Assert.Equal( "You got Energy x1.", FriendsScene.Text( "Dialogs/PresentPopup/m_messageLabel" ) );
			Run( "send Dialogs/PresentPopup Trigger_OkButton" );
			Assert.Equal( new[] { "Welcome", "Mika asks you for Energy.", "Aki sent you Rings." }, FriendsScene.Rows( "Menu/Messages/List", "m_messageLabel" ) );

			Run( "click Menu/Messages/AcceptAll" );
			m_scene.RunUntil( () => FriendsScene.PopupText() != null );
			Assert.Equal( "You got all your presents.", FriendsScene.PopupText() );
			Run( "send Dialogs/MessagePopup Trigger_OkButton" );
			Assert.Empty( FriendsScene.Rows( "Menu/Messages/List", "m_messageLabel" ) );
			// The single claim sends message id 11 with int.MinValue as operator id; accept all
			// then raises just one update with both ids 0, not one update per remaining row.
			Assert.Equal( new[] { "claim 11 " + int.MinValue, "claim 0 0" }, m_heard );
		}

		[Fact]
		public void TheOlderInboxListsAFriendsEnergyRequestAndItsClaimSaysTheEnergyGoesBack()
		{
			// Swaps only the list's component for the older inbox and keeps every other page
			// argument as it is.
			Start( MessagesPage.Select( argument => argument.Replace( "=MenuMessages,UIGrid", "=MenuFriendMessages,UIGrid,UIDraggablePanel" ) ).ToArray() );
			Open( "Menu/Messages" );
			m_scene.RunUntil( () => FriendsScene.Rows( "Menu/Messages/List", "m_messageLabel" ).Length == 4 );
			// This list names its rows with four digits, so item_0002 is the third row, Mika's
			// energy request, message 12.
			Assert.Equal( "Mika asks you for Energy.", FriendsScene.Text( "Menu/Messages/List/item_0002/m_messageLabel" ) );

			Run( "click Menu/Messages/List/item_0002/m_receiveBtn" );
			m_scene.RunUntil( () => FriendsScene.PopupText() != null );
			Assert.Equal( "Send energy back to this friend.", FriendsScene.PopupText() );
			// The claim is sent first, and then the popup says the energy goes back to the friend.
			Assert.Equal( new[] { "claim 12 " + int.MinValue }, m_heard );
		}

		[Fact]
		public void AnEnergyRequestClaimedGivesEnergyAndAMessageGoneMeanwhileSaysSo()
		{
			// The update reply is replaced by one holding only statusCode 13; the test expects the
			// removed-message popup and all four rows kept.
			Start( MessagesPage, data => File.WriteAllText( Path.Combine( data, "action", "Message", "updateMessage.json" ), "{ \"statusCode\": 13 }" ) );
			Open( "Menu/Messages" );
			m_scene.RunUntil( () => FriendsScene.Rows( "Menu/Messages/List", "m_messageLabel" ).Length == 4 );
			Run( "click Menu/Messages/List/item_000002/m_receiveBtn" );
			m_scene.RunUntil( () => FriendsScene.PopupText() != null );

			Assert.Equal( "This message has already been removed.", FriendsScene.PopupText() );
			Assert.Equal( 4, FriendsScene.Rows( "Menu/Messages/List", "m_messageLabel" ).Length );
		}

		[Fact]
		public void AcceptAllWithSomeMessagesGoneKeepsThoseRows()
		{
			Start( MessagesPage.Concat( new[] { "Menu/Messages/AcceptAll=UIButtonMessage", "Menu/Messages/AcceptAll:target=Menu/Messages/List",
				"Menu/Messages/AcceptAll:functionName=Trigger_AcceptAll" } ).ToArray(),
				data =>
				{
					string reply = Path.Combine( data, "action", "Message", "updateMessage.json" );
					// Only message 12, Mika's request, is listed as missing, so it is the one row
					// accept all cannot take off.
					File.WriteAllText( reply, File.ReadAllText( reply ).Replace( "\"missingMessageIdList\": []", "\"missingMessageIdList\": [12]" ) );
				} );
			Open( "Menu/Messages" );
			m_scene.RunUntil( () => FriendsScene.Rows( "Menu/Messages/List", "m_messageLabel" ).Length == 4 );
			Run( "click Menu/Messages/AcceptAll" );
			m_scene.RunUntil( () => FriendsScene.PopupText() != null );
			Assert.Equal( "Some presents could not be received.", FriendsScene.PopupText() );
			Run( "send Dialogs/MessagePopup Trigger_OkButton" );

			// Every row that was received leaves the list and the missing message's row stays.
			Assert.Equal( new[] { "Mika asks you for Energy." }, FriendsScene.Rows( "Menu/Messages/List", "m_messageLabel" ) );
		}

		[Fact]
		public void MessagesPastTheFirstPageShowTheLastOnesAtTheBottomEdge()
		{
			Start( MessagesPage, data =>
			{
				// Range(100, 28) gives messages 100 to 127 from one friend, all with the same type
				// and expiry time.
				string list = string.Join( ", ", Enumerable.Range( 100, 28 ).Select( id =>
					"{\"messageId\": " + id + ", \"messageType\": 5, \"friendId\": \"20000001\", \"name\": \"Friend " + id + "\", \"expireTime\": 1893456000}" ) );
				File.WriteAllText( Path.Combine( data, "action", "Message", "getMessageList.json" ), "{ \"statusCode\": 0, \"messageList\": [" + list + "] }" );
			} );
			Open( "Menu/Messages" );
			m_scene.RunUntil( () => FriendsScene.Rows( "Menu/Messages/List", "m_messageLabel" ).Length == 28 );
			// Reaching the bottom edge moves the list on, so it now runs from Friend 122 to the
			// last message, Friend 127.
			Run( "send Menu/Messages/List Trigger_ReachListEdge Bottom" );

			string[] rows = FriendsScene.Rows( "Menu/Messages/List", "m_messageLabel" );
			Assert.Equal( "Friend 122 asks you for Energy.", rows.First() );
			Assert.Equal( "Friend 127 asks you for Energy.", rows.Last() );
		}

		[Fact]
		public void WeeklyRowsRankThePlayerAmongFriendsAndARefreshRebuildsThem()
		{
			Start( WeeklyPage );
			m_scene.MapGuest();
			// Asks the server for the friends list directly and waits until friend 10000003 is
			// known before the page opens.
			EventDispatch.GenerateEvent( "ServerGetFriendsList", 0, 30 );
			m_scene.RunUntil( () => ServerInterface.FindFriendByID( "10000003" ) != null );
			Open( "Menu/Weekly" );

			// Rows are "rank score name"; the third row is the player, whose name label is empty,
			// and its highlight panel is on.
			string[] expected = { "1 91,000 Aki", "2 65,500 Kai", "3 48,200 " };
			Assert.Equal( expected, WeeklyRows() );
			Assert.True( FriendsScene.IsActive( "Menu/Weekly/List/Item 003/m_playerHilitePanel" ) );
			Assert.True( FriendsScene.IsActive( "Menu/Weekly/List/m_moreFriendsNeededLabel" ) );

			// The count is kept, the entries are cleared, and the test waits for the same count
			// again, which shows that Refresh fetched the entries anew rather than reusing them.
			int asked = ServerInterface.LeaderboardEntries.Count;
			ServerInterface.LeaderboardEntries.Clear();
			MenuWeeklyLeaderboard.Refresh();
			m_scene.RunUntil( () => ServerInterface.LeaderboardEntries.Count == asked );
			m_scene.Run( "frames 2" );
			Assert.Equal( expected, WeeklyRows() );
		}

		/// <summary>
		/// Joins each row's rank, score and name label with spaces, in GetComponentsInChildren
		/// order, e.g. "2 65,500 Kai".
		/// </summary>
		private static string[] WeeklyRows()
		{
			return FriendsScene.Find( "Menu/Weekly/List" ).GetComponentsInChildren<LeaderboardListItemProperties>()
				.Select( row => row.RankLabel.text + " " + row.ScoreLabel.text + " " + row.NameLabel.text ).ToArray();
		}
	}
}
