/*
 * Tests the screens after a run. Scenes are built from path lists: Services holds the boot, error
 * watcher and language objects every scene shares; ResultsScene chains HighScore, RankUp, LevelUp,
 * DailyReward, Hint, HintDialog and Mileage through their m_nextScreen fields; ContinueScene holds
 * the pause with its continue and menu panels; DailyMissionScene wraps a FriendsScene. Start
 * creates a ServerStandIn over m_serverData, builds the scene, fetches the player state and then
 * runs each figure as a "call" command. The constructor and Dispose reset the flow, stored mission
 * keys and boost values kept in statics, so each test begins from the unboosted 1000.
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
	/// The results after a run, as the README builds their scenes against the stand-in: the count-up
	/// and its post, the results chain (high score, rank up, missions, game-over hint and its dialog),
	/// the continue screen, the pause's quit, the missions page, the daily mission widgets and the
	/// daily mission page (in the friends scene's login). The run's figures are set through the
	/// figures' own classes, as the runner would.
	/// </summary>
	public class ResultsTests : IDisposable
	{
		private static readonly string[] Services =
		{
			"Boot=BelletraComponents", "Watcher=CommunicationErrorWatcher", "!ErrorDialog=ErrorDialogProperties,GuiTrigger",
			"ErrorDialog:m_guiTrigger=ErrorDialog", "Watcher:m_dialogProperties=ErrorDialog", "Global State=LanguageStrings"
		};

		/// <summary>
		/// The results page's Next button sends ShowScreen to the high score screen, which leads
		/// through the chain; MissionItem and RankRow add the mission row and the two rank rows
		/// that the later screens fill.
		/// </summary>
		private static readonly string[] ResultsScene = Services.Concat( new[]
		{
			"Menu=GameState,PlugInController,MenuLoginManager,MenuStack", "!Menu/m_loginPage", "!Menu/m_backgroundPage", "Menu:m_startMode=Game",
			"!Menu/m_resultsPage=GuiTrigger", "Menu/m_resultsPage:m_requiresBackground=False", "Server=ServerInterface",
			"Board=MenuLeaderboardInitializer", "Board:m_menuLeaderboard=Leaderboards", "!Leaderboards=GuiTrigger,MenuLeaderboard",
			"Leaderboards/m_entryTemplate=UIDragPanelContents,UIDragCamera",
			"Menu/m_resultsPage/Window=MenuResultWindow", "Menu/m_resultsPage/Window:m_guiTrigger=Menu/m_resultsPage",
			"Menu/m_resultsPage/Window:m_resultObject=Menu/m_resultsPage/Count,Menu/m_resultsPage/Detail",
			"Menu/m_resultsPage/Window:m_buttonObject=Menu/m_resultsPage/Next", "Menu/m_resultsPage/Window:m_highScoreScreen=Menu/HighScore",
			"Energy=MenuEnergyPanel", "Menu/m_resultsPage/Window:m_energyPanel=Energy",
			"!Menu/m_resultsPage/Count=ScoreBreakDownPanel2", "Menu/m_resultsPage/Count:m_finalScore[5]=", "Menu/m_resultsPage/Count:m_finalRing[3]=",
			"Menu/m_resultsPage/Count:m_chaoIcon[2]=", "!Menu/m_resultsPage/Detail=ScoreBreakDownPanel", "Menu/m_resultsPage/Detail:m_finalScore[5]=",
			"Menu/m_resultsPage/Detail:m_finalRing[3]=", "Menu/m_resultsPage/Next=UIButtonMessage", "Menu/m_resultsPage/Next:target=Menu/HighScore",
			"Menu/m_resultsPage/Next:functionName=ShowScreen", "Particles=FrontEndParticles", "Tutorials=MenuTutorialSystem",
			"Images=PlayerImageManager", "Images:m_defaultPlayerImage=64x64", "Dialogs=DialogStack", "!Dialogs/HintPopup=GuiTrigger,PopupHint",
			"Dialogs/HintPopup/Message=UILabel", "Dialogs/HintPopup:m_messageLabel=Dialogs/HintPopup/Message",
			"!Dialogs/MessagePopup=GuiTrigger,PopupMessage", "Daily=DailyMission",
			"!Menu/HighScore=GuiTrigger,NewHighScoreScreen", "Menu/HighScore:m_nextScreen=Menu/RankUp", "Menu/HighScore/m_newScoreBadge=NewHighScoreBadge",
			"!Menu/RankUp=GuiTrigger,RankUpScreen", "Menu/RankUp:m_nextScreen=Menu/LevelUp", "Menu/RankUp:m_newScoreBadge=Menu/HighScore/m_newScoreBadge",
			"Menu/RankUp/m_resultsPanel=Animation", "Menu/RankUp/m_newRankPanel=Animation", "Menu/RankUp/m_socialisePanel=Animation",
			"!Menu/LevelUp=GuiTrigger,LevelUpScreen", "Menu/LevelUp:m_nextScreen=Menu/DailyReward", "Menu/LevelUp:m_menu=Menu/LevelUp/Missions",
			"Menu/LevelUp/Missions=MenuMissions", "!Menu/DailyReward=GuiTrigger,DailyMissionReward", "Menu/DailyReward:m_nextScreen=Menu/Hint",
			"!Menu/Hint=GuiTrigger,MenuGameOverHint", "Menu/Hint:m_nextScreen=Menu/HintDialog",
			"!Menu/HintDialog=GuiTrigger,MenuGameOverHintDialog", "Menu/HintDialog:m_nextScreen=Menu/Mileage", "!Menu/Mileage=GuiTrigger,ResultsFlowScreen"
		} ).Concat( MissionItem( "Menu/LevelUp/Missions/m_firstMissionItem" ) ).Concat( RankRow( "Up" ) ).Concat( RankRow( "Down" ) ).ToArray();

		/// <summary>
		/// Open sends Show to Pause, which is how these tests open the continue and pause panels
		/// after requesting the game over or the pause.
		/// </summary>
		private static readonly string[] ContinueScene = Services.Concat( new[]
		{
			"State=GameState", "State:m_startMode=Game", "Server=ServerInterface", "Dialogs=DialogStack", "!Dialogs/MessagePopup=GuiTrigger,PopupMessage",
			"Dialogs/MessagePopup/Message=UILabel", "Dialogs/MessagePopup:m_messageLabel=Dialogs/MessagePopup/Message",
			"!Dialogs/ServerInfo=GuiTrigger", "!Pause=GuiTrigger", "Pause/Continue=MenuContinue", "Pause/Continue:m_Score[4]=", "Pause/Continue:m_Ring[2]=",
			"Pause/Continue:m_FloatRing[1]=", "Pause/Menu=MenuPause", "Open=UIButtonMessage", "Open:target=Pause", "Open:functionName=Show"
		} ).ToArray();

		/// <summary>
		/// The daily mission window path, reused below for its three bonus rows and in the daily
		/// mission assertions.
		/// </summary>
		private const string DailyWindow = "Menu/m_dailyMissionPage/Window";

		// The daily mission page with its three bonus rows, the pages the flow goes through after the login and the error watcher's dialog.
		private static readonly string[] DailyMissionPage = new[]
		{
			"Menu/m_firstStartPage=MenuFirstStart", "Menu/m_firstStartPage:m_parentGuiTrigger=Menu/m_firstStartPage", "Daily=DailyMission",
			"!Menu/m_leaderboardsPage", "!Menu/m_homePage", "!Menu/m_noticeInfoPage", "!Menu/m_backgroundPage", "!Menu/m_dailyRewardPage",
			"!Menu/m_landingPage", "!Menu/m_dailyMissionPage=GuiTrigger", DailyWindow + "=MenuDailyMission", "!ErrorDialog=ErrorDialogProperties,GuiTrigger",
			"ErrorDialog:m_guiTrigger=ErrorDialog", "ErrorDialog/m_messageLabel=UILabel", "Platform:m_dialogProperties=ErrorDialog",
			"Menu/m_dailyMissionPage/Next=MoveToPageProperties,MoveToPagePropertiesChanger", "Menu/m_dailyMissionPage/Next:m_destinationPage=",
			DailyWindow + ":m_bonusListItems=" + DailyWindow + "/Row0," + DailyWindow + "/Row1," + DailyWindow + "/Row2"
		}.Concat( Enumerable.Range( 0, 3 ).SelectMany( n => new[]
		{
			DailyWindow + "/Row" + n + "=DailyMissionBonusListItem", DailyWindow + "/Row" + n + "/m_numImage=NumImageWithCross",
			DailyWindow + "/Row" + n + "/m_numImage:m_spriteImage[3]=", DailyWindow + "/Row" + n + "/m_numImage:m_spriteNameFormat=num_{0}"
		} ) ).ToArray();

		private readonly Commands m_commands = new Commands( TextWriter.Null );
		private ServerStandIn m_server;
		/// <summary>
		/// Null unless a test copies and edits a data folder before calling Start.
		/// </summary>
		private string m_serverData;

		public ResultsTests()
		{
			ServerStandIn.DataFolderWithStrings( "GameTests-results" );
			MenuFlow.ResetFlow();
			// Removes the stored mission set, the progress of its three missions and the hint
			// dialog's time, so the mission and once-a-day hint tests do not see an earlier test's
			// progress.
			foreach ( string key in new[] { "MissionSet", "MissionProgress0", "MissionProgress1", "MissionProgress2", "MenuGameOverHintDialog_Time" } )
			{
				PlayerPrefs.DeleteKey( key );
			}
			// 1000 is the unboosted value; the energy boost test raises both to 1500, which scales
			// the figures by 1.5.
			ScoreTracker.EnergyBoost = 1000;
			RingStorage.EnergyBoost = 1000;
		}

		public void Dispose()
		{
			EngineLoop.Clear();
			// Guards the case where no server was created.
			m_server?.Dispose();
			SocialPlatform.m_inst = null;
			MenuFlow.ResetFlow();
			// Puts back the 1.5 score rate that the breakdown test sets.
			PowerUps.BonusCoefScore = 1.0f;
		}

		private static IEnumerable<string> MissionItem( string item )
		{
			// One mission row: title, description, the completed number, and the in-progress
			// number, label and bar.
			return new[]
			{
				item + "=Animation", item + "/Mission_Title=UILabel", item + "/Mission_Description=UILabel", item + "/Mission_Complete/Mission_Number=UILabel",
				item + "/Mission_InProgress/Mission_Number=UILabel", item + "/Mission_InProgress/Mission_ProgressLabel=UILabel", item + "/Mission_InProgress/Bar=UISlider"
			};
		}

		private static IEnumerable<string> RankRow( string row )
		{
			// Each rank row gets score, name, rank and avatar children wired into the
			// LeaderboardListItemProperties fields; the name holds a system-font label and a plain
			// label.
			string path = "Menu/RankUp/m_rank" + row;
			return new[]
			{
				path + "=LeaderboardListItemProperties", path + "/Score=UILabel", path + ":m_scoreLabel=" + path + "/Score", path + "/Name=UISysFontSetting",
				path + ":m_nameLabel=" + path + "/Name", path + "/Name/Sys=UISysFontLabel", path + "/Name:m_sysLabel=" + path + "/Name/Sys",
				path + "/Name/Label=UILabel", path + "/Name:m_label=" + path + "/Name/Label", path + "/Rank=UILabel", path + ":m_rankLabel=" + path + "/Rank",
				path + "/Avatar=UITexture", path + ":m_avatarTexture=" + path + "/Avatar"
			};
		}

		/// <summary>Builds the scene with the stand-in and the player's state, then the run's figures as the commands give them.</summary>
		private void Start( string[] scene, params string[] figures )
		{
			m_server = new ServerStandIn( m_serverData );
			SceneBuilder.Build( scene );
			// Five frames let the scene start before the player state is requested; 30 frames let
			// its reply arrive before the figures are set.
			m_commands.Run( "frames 5" );
			m_commands.Run( "send Server Event_ServerRetrievePlayerState" );
			m_commands.Run( "frames 30" );
			foreach ( string figure in figures )
			{
				m_commands.Run( "call " + figure );
			}
		}

		/// <summary>A run of 4,000 points (1,500 for the distance, 2,000 for enemies, 500 of the character's) and 120 rings, over 1,600 m.</summary>
		private static readonly string[] Run4000 =
		{
			"ScoreTracker AddScore Distance 1500", "ScoreTracker AddScore Enemy 2000", "ScoreTracker AddScore Chara 500",
			"ScoreTracker set_SonicDistanceTravelled 1600", "RingStorage AddBankedRings Field 120"
		};

		private void EndRun()
		{
			// Resetting to ResultsMenu ends the run; the wait covers both outcomes: the high score
			// screen when the previous best is beaten, the Next button otherwise.
			m_commands.Run( "call GameState RequestReset ResultsMenu" );
			ServerStandIn.RunUntil( () => Shown( "Menu/HighScore" ) || Shown( "Menu/m_resultsPage/Next" ) );
		}

		private static string Text( string path )
		{
			GameObject obj = SceneBuilder.FindPath( path );
			UILabel label = obj.GetComponent<UILabel>();
			// Falls back to UISysFontLabel for the rank rows' Name/Sys children, which have no
			// UILabel.
			return label != null ? label.text : obj.GetComponent<UISysFontLabel>().Text;
		}

		private static bool Shown( string path )
		{
			return SceneBuilder.FindPath( path ).activeInHierarchy;
		}

		/// <summary>The number the digit sprites under the panel show, from their sprite names.</summary>
		private static string Digits( string panel, string row )
		{
			string digits = "";
			// Reads row[0], row[1] and so on until a path is missing, prepending each digit, so
			// index 0 is the lowest place; with fig_score_0, fig_score_0, fig_score_0, fig_score_4
			// and a disabled fifth sprite the result is "4000", as disabled sprites add nothing.
			for ( int i = 0; SceneBuilder.FindPath( panel + "/" + row + "[" + i + "]" ) != null; ++i )
			{
				UISprite sprite = SceneBuilder.FindPath( panel + "/" + row + "[" + i + "]" ).GetComponent<UISprite>();
				digits = ( sprite.enabled ? sprite.spriteName.Replace( "fig_score_", "" ) : "" ) + digits;
			}
			return digits;
		}

		[Fact]
		public void CountUpPostsTheRunAndCountsEachStageToTheHighScoreScreen()
		{
			// A previous best of 3000 is below the run's 4,000, so EndRun lands on the high score
			// screen.
			Start( ResultsScene, Run4000.Concat( new[] { "ScoreTracker set_PreviousHighScore 3000" } ).ToArray() );
			EndRun();
			Assert.True( Shown( "Menu/HighScore" ) );
			Assert.Equal( "4000", Digits( "Menu/m_resultsPage/Count", "m_finalScore" ) );
			// 120 rings with the player's chao ring bonus of 25%.
			Assert.Equal( "150", Digits( "Menu/m_resultsPage/Count", "m_finalRing" ) );
			Assert.Equal( "Chao ring bonus 25%", Text( "Menu/m_resultsPage/Window/m_guidText" ) );
			Assert.Equal( "4,000", Text( "Menu/HighScore/m_newHighScore" ) );
			Assert.Equal( "1,500", Text( "Menu/m_resultsPage/Detail/m_distScore" ) );
			// The 30 is the bonus part of the 150: 120 × 25%.
			Assert.Equal( "30", Text( "Menu/m_resultsPage/Detail/m_chaoBonusRingCount" ) );
		}

		[Fact]
		public void EnergyBoostStagesCountTheBoostedScoreAndRingsInFull()
		{
			// Both boosts at 1500 scale by 1.5 against the constructor's 1000, so the score of
			// 4,000 shows 6000 and the 150 rings show 225.
			Start( ResultsScene, Run4000.Concat( new[] { "ScoreTracker set_EnergyBoost 1500", "RingStorage set_EnergyBoost 1500", "ScoreTracker set_PreviousHighScore 0" } ).ToArray() );
			m_commands.Run( "send Energy set_energyBoost 2" );
			EndRun();
			Assert.Equal( "6000", Digits( "Menu/m_resultsPage/Count", "m_finalScore" ) );
			Assert.Equal( "225", Digits( "Menu/m_resultsPage/Count", "m_finalRing" ) );
		}

		[Fact]
		public void ChainWithoutAHighScoreGoesFromTheButtonsThroughTheMissionsAndTheHintsToTheMileage()
		{
			// A previous best of 50000 is above the run's 4,000, so there is no high score and the
			// Next button shows instead.
			Start( ResultsScene, Run4000.Concat( new[] { "ScoreTracker set_PreviousHighScore 50000" } ).ToArray() );
			EndRun();
			Assert.True( Shown( "Menu/m_resultsPage/Next" ) );
			Assert.False( Shown( "Menu/HighScore" ) );

			// A guest has no rank up; the run completed two missions of the first set.
			m_commands.Run( "click Menu/m_resultsPage/Next" );
			ServerStandIn.RunUntil( () => Shown( "Menu/LevelUp" ) && Text( "Menu/LevelUp/Missions/m_missionLevel" ) != "" );
			Assert.False( Shown( "Menu/RankUp" ) );
			Assert.Equal( "Run 500 m in one run", Text( "Menu/LevelUp/Missions/m_firstMissionItem/Mission_Description" ) );
			Assert.True( Shown( "Menu/LevelUp/Missions/m_firstMissionItem/Mission_Complete" ) );

			// The daily reward screen is passed by, as its hidden state is asserted, and the chain
			// reaches the hint.
			m_commands.Run( "send Menu/LevelUp Trigger_ShowNextResultsScreen" );
			ServerStandIn.RunUntil( () => Shown( "Menu/Hint" ) );
			Assert.False( Shown( "Menu/DailyReward" ) );
			Assert.Equal( "Watch the course ahead and keep your rings.", Text( "Menu/Hint/m_hintLabel" ) );
			Assert.Equal( "hint_pot", SceneBuilder.FindPath( "Menu/Hint/m_hintImage" ).GetComponent<UISprite>().spriteName );
			// The hint screen moves on to the hint dialog without input.
			ServerStandIn.RunUntil( () => Shown( "Menu/HintDialog" ) );

			// The jackpot hint shows once a day, then the mileage follows.
			m_commands.Run( "click Menu/HintDialog" );
			ServerStandIn.RunUntil( () => Shown( "Dialogs/HintPopup" ) );
			Assert.Equal( "Hit the jackpot on the item roulette to win a pile of rings!", Text( "Dialogs/HintPopup/Message" ) );
			m_commands.Run( "send Dialogs/HintPopup Trigger_OkButton" );
			ServerStandIn.RunUntil( () => Shown( "Menu/Mileage" ) );
			Assert.True( Shown( "Menu/Mileage" ) );
			// The dialog stored its time just now, so IsAcrossDay reports false and the jackpot
			// hint will not show again the same day.
			Assert.False( Belletra.Utility.IsAcrossDay( "MenuGameOverHintDialog_Time" ) );
		}

		[Fact]
		public void RankUpShowsThePlayerAboveTheFriendOvertaken()
		{
			// The guest file the social login reads: the member, one friend named Kai, and rank
			// lines per member; the test expects the player in the upper row at rank 3 and Kai
			// below at rank 4.
			File.WriteAllText( Path.Combine( Application.persistentDataPath, "HSPGuest.txt" ), "memberNo=10000001\nnickname=Guest\nauthorized=true\n"
				+ "timeline=false\nfriend=10000003,10000003,Kai\nrank=10000002,91000\nrank=10000001,60000\nrank=20000002,52000\nrank=10000003,48200\n" );
			Start( ResultsScene, Run4000.Concat( new[] { "SocialPlatform Login", "ScoreTracker set_PreviousHighScore 3000" } ).ToArray() );
			EndRun();
			m_commands.Run( "send Menu/HighScore Trigger_ShowNextResultsScreen" );
			// The two rows fill separately, so the wait checks both before the ten extra frames
			// and the assertions.
			ServerStandIn.RunUntil( () => Text( "Menu/RankUp/m_rankDown/Name/Sys" ) != "" && Text( "Menu/RankUp/m_rankUp/Rank" ) == "3" );
			m_commands.Run( "frames 10" );
			Assert.Equal( "Guest", Text( "Menu/RankUp/m_rankUp/Name/Sys" ) );
			Assert.Equal( "4,000", Text( "Menu/RankUp/m_rankUp/Score" ) );
			Assert.Equal( "Kai", Text( "Menu/RankUp/m_rankDown/Name/Sys" ) );
			Assert.Equal( "48,200", Text( "Menu/RankUp/m_rankDown/Score" ) );
			Assert.Equal( "4", Text( "Menu/RankUp/m_rankDown/Rank" ) );
			Assert.True( Shown( "Menu/RankUp/m_socialisePanel" ) );
		}

		[Fact]
		public void RankUpWithNoFriendBelowShowsThePlayerAlone()
		{
			// The same guest with no friend and no rank lines: only the upper row fills, and the
			// lower row and share panel stay hidden.
			File.WriteAllText( Path.Combine( Application.persistentDataPath, "HSPGuest.txt" ), "memberNo=10000001\nnickname=Guest\nauthorized=true\ntimeline=false\n" );
			Start( ResultsScene, Run4000.Concat( new[] { "SocialPlatform Login", "ScoreTracker set_PreviousHighScore 3000" } ).ToArray() );
			EndRun();
			m_commands.Run( "send Menu/HighScore Trigger_ShowNextResultsScreen" );
			ServerStandIn.RunUntil( () => Text( "Menu/RankUp/m_rankUp/Rank" ) == "3" );
			Assert.Equal( "Guest", Text( "Menu/RankUp/m_rankUp/Name/Sys" ) );
			Assert.False( Shown( "Menu/RankUp/m_rankDown" ) );
			Assert.False( Shown( "Menu/RankUp/m_socialisePanel" ) );
		}

		[Fact]
		public void BreakdownScreenShowsEachRowOfTheRunThenHandsOnThroughTheScreenAfterIt()
		{
			// A shorter chain: the results page, Breakdown, After and Last, together with the idle
			// pages the menu page tests use.
			Start( new[]
			{
				"Menu=GameState,MenuStack", "Menu:m_startMode=Game", "Global State=LanguageStrings", "Server=ServerInterface",
				"!Menu/m_resultsPage=GuiTrigger,ResultsFlowScreen", "Menu/m_resultsPage:m_nextScreen=Menu/Breakdown",
				"!Menu/Breakdown=GuiTrigger,ScoreBreakDownScreen", "Menu/Breakdown:m_nextScreen=Menu/After", "Menu/Breakdown/Panel=AfterScoreBreakDownPanel",
				"Menu/Breakdown/Panel:m_finalScore[5]=", "Menu/Breakdown/Panel:m_finalRing[3]=", "!Menu/After=GuiTrigger,AfterHighScoreScreen",
				"Menu/After:m_nextScreen=Menu/Last", "!Menu/Last=GuiTrigger,ResultsFlowScreen", "Menu/Last:m_nextScreen=",
				"!Menu/m_backgroundPage", "!Menu/m_ringPurchasePage"
			}.Concat( MenuPagesTests.IdlePages ).ToArray(), Run4000.Concat( new[] { "PowerUps set_BonusCoefScore 1.5" } ).ToArray() );
			// Resets to the results, shows the results page, then moves it on to the breakdown,
			// with frame waits in between.
			foreach ( string command in new[] { "call GameState RequestReset ResultsMenu", "frames 20", "send Menu/m_resultsPage ShowScreen", "frames 20",
				"send Menu/m_resultsPage Trigger_ShowNextResultsScreen", "frames 30" } )
			{
				m_commands.Run( command );
			}
			Assert.True( Shown( "Menu/Breakdown" ) );
			Assert.Equal( "1,500", Text( "Menu/Breakdown/Panel/m_distScore" ) );
			Assert.Equal( "2,000", Text( "Menu/Breakdown/Panel/m_enemyScore" ) );
			// The mileage rate of 1.5 adds half of the 4,000 points.
			Assert.Equal( "2,000", Text( "Menu/Breakdown/Panel/m_milageScore" ) );
			Assert.Equal( " x1.5", Text( "Menu/Breakdown/Panel/m_campaignScore" ) );
			Assert.Equal( "120", Text( "Menu/Breakdown/Panel/m_fieldRingCount" ) );
			// 4,000 × 1.5 gives 6000 in the digit panel; the rings show 150 from 120 with the
			// chao's 25%.
			Assert.Equal( "6000", Digits( "Menu/Breakdown/Panel", "m_finalScore" ) );
			Assert.Equal( "150", Digits( "Menu/Breakdown/Panel", "m_finalRing" ) );

			m_commands.Run( "send Menu/Breakdown Trigger_ShowNextResultsScreen" );
			m_commands.Run( "frames 30" );
			Assert.True( Shown( "Menu/After" ) );
			m_commands.Run( "send Menu/After Trigger_ShowNextResultsScreen" );
			m_commands.Run( "frames 30" );
			Assert.True( Shown( "Menu/Last" ) );
		}

		private void ShowContinue()
		{
			// Requests the game over that the continue tests need, then clicks Open to show the
			// pause with its continue panel.
			m_commands.Run( "call GameState RequestGameOver true false" );
			m_commands.Run( "click Open" );
			m_commands.Run( "frames 10" );
		}

		[Fact]
		public void ContinueShowsTheRunAndItsCostAndWithEnoughRedStarRingsGoesOn()
		{
			// Figures of 1234 distance points, 56 banked rings and 7 rings in hand; the panels
			// show them digit by digit, beside a cost of 5 and 25 red star rings from the player
			// state.
			Start( ContinueScene, "ScoreTracker AddScore Distance 1234", "RingStorage AddBankedRings Field 56", "RingStorage set_numRings 7" );
			ShowContinue();
			Assert.Equal( "1234", Digits( "Pause/Continue", "m_Score" ) );
			Assert.Equal( "56", Digits( "Pause/Continue", "m_Ring" ) );
			Assert.Equal( "7", Digits( "Pause/Continue", "m_FloatRing" ) );
			Assert.Equal( "5", Text( "Pause/Continue/m_ContinueCost" ) );
			Assert.Equal( "25", Text( "Pause/Continue/m_RSRCount" ) );

			m_commands.Run( "send Pause/Continue Trigger_Continue null" );
			// The continue button is blocked at once, before any reply; the test then waits for
			// ResurrectCount to reach 1.
			Assert.True( SceneBuilder.FindPath( "Pause/Continue/m_ContinueButtonBlocker" ).GetComponent<GuiButtonBlocker>().Blocked );
			ServerStandIn.RunUntil( () => GameState.ResurrectCount == 1 );
			Assert.Equal( 1, GameState.ResurrectCount );
			Assert.False( GameState.IsContinueScreen );
		}

		[Fact]
		public void AContinueTheServerRefusesGivesBackBothButtons()
		{
			m_serverData = ServerStandIn.CopyData( "GameTests-refusedContinue" );
			// Status code 12 refuses the continue; this copy of the data is the only one changed.
			File.WriteAllText( Path.Combine( m_serverData, "action/Game/continue.json" ), "{ \"statusCode\": 12 }" );
			Start( ContinueScene );
			ShowContinue();
			m_commands.Run( "send Pause/Continue Trigger_Continue null" );
			GuiButtonBlocker quit = SceneBuilder.FindPath( "Pause/Continue/m_QuitButtonBlocker" ).GetComponent<GuiButtonBlocker>();
			// Waits until the refused reply unblocks the quit button; the continue button is free
			// again and the continue screen stays.
			ServerStandIn.RunUntil( () => !quit.Blocked );
			Assert.False( quit.Blocked );
			Assert.False( SceneBuilder.FindPath( "Pause/Continue/m_ContinueButtonBlocker" ).GetComponent<GuiButtonBlocker>().Blocked );
			Assert.True( GameState.IsContinueScreen );
		}

		[Fact]
		public void ContinueWithTooFewRedStarRingsAsksToBuyAndQuitEndsTheRun()
		{
			// FakeEnable with 4 red star rings leaves too few for the continue, so the buy message
			// shows and no resurrection takes place.
			Start( ContinueScene, "RingStorage set_FakeEnable true", "RingStorage set_TotalStarRings 4" );
			ShowContinue();
			m_commands.Run( "send Pause/Continue Trigger_Continue null" );
			m_commands.Run( "frames 10" );
			Assert.True( Shown( "Dialogs/MessagePopup" ) );
			Assert.Equal( "Not enough red star rings. Buy some?", Text( "Dialogs/MessagePopup/Message" ) );
			Assert.Equal( 0, GameState.ResurrectCount );

			m_commands.Run( "send Pause/Continue Trigger_Quit null" );
			m_commands.Run( "frames 3" );
			Assert.Equal( GameState.Mode.ResultsMenu, GameState.GetMode() );
			// FakeEnable is static, so the test sets it back.
			RingStorage.FakeEnable = false;
		}

		[Fact]
		public void PauseQuitPostsTheSuspendedRunThenGoesToTheMenuAndSaves()
		{
			Start( ContinueScene, "ScoreTracker AddScore Distance 800" );
			m_commands.Run( "call GameState RequestReset PauseMenu" );
			m_commands.Run( "click Open" );
			// The suspended quit shows the server info dialog while it waits; afterwards the mode
			// becomes Menu and GameData.json is written.
			m_commands.Run( "send Pause/Menu Trigger_Suspended null" );
			Assert.True( Shown( "Dialogs/ServerInfo" ) );
			ServerStandIn.RunUntil( () => GameState.GetMode() == GameState.Mode.Menu );
			Assert.Equal( GameState.Mode.Menu, GameState.GetMode() );
			Assert.True( File.Exists( Path.Combine( Application.persistentDataPath, "GameData.json" ) ) );
		}

		[Fact]
		public void AFinishedMissionSetMovesToTheNextWhoseMissionsTheSameRunDoesNotCount()
		{
			// No Start here: the default server data and no player state request.
			m_server = new ServerStandIn();
			SceneBuilder.Build( new[]
			{
				"State=GameState", "Global State=LanguageStrings", "Particles=FrontEndParticles", "!Missions=GuiTrigger", "Missions/Page=MenuMissions",
				"Open=UIButtonMessage", "Open:target=Missions", "Open:functionName=Show"
			}.Concat( MissionItem( "Missions/Page/m_firstMissionItem" ) ) );
			m_commands.Run( "frames 2" );
			// These figures, 12,000 points, 600 m and 150 rings, finish the first mission set.
			m_commands.Run( "call ScoreTracker AddScore Distance 12000" );
			m_commands.Run( "call ScoreTracker set_SonicDistanceTravelled 600" );
			m_commands.Run( "call RingStorage AddBankedRings Field 150" );
			m_commands.Run( "click Open" );
			ServerStandIn.RunUntil( () => MissionTracker.GetMissionSet() == 2 );
			// 200 frames give the level-up effect time to appear; its particle is expected under
			// m_missionLevel.
			m_commands.Run( "frames 200" );
			Assert.Equal( "2", Text( "Missions/Page/m_missionLevel" ) );
			Assert.Equal( "m_missionLevel", FrontEndParticles.Instance.m_levelUp.transform.parent.name );

			// Raising OnDialogHidden moves the page on to the new set; its first mission, 1,000 m,
			// stays at 0% although the same run covered 600 m.
			m_commands.Run( "call EventDispatch GenerateEvent OnDialogHidden \"\"" );
			m_commands.Run( "frames 60" );
			Assert.Equal( "Run 1,000 m in one run", Text( "Missions/Page/m_firstMissionItem/Mission_Description" ) );
			Assert.Equal( "0%", Text( "Missions/Page/m_firstMissionItem/Mission_InProgress/Mission_ProgressLabel" ) );
		}

		[Fact]
		public void ARunEndingInAGameOverCompletesTheDailyRingMissionWithItsBankedRings()
		{
			// The player's daily mission is 100 rings in a day, at 40; the run banks 120, 150 with the chao's 25%.
			Start( Services.Concat( new[] { "State=GameState", "State:m_startMode=Game", "Server=ServerInterface", "Daily=DailyMission" } ).ToArray(),
				"RingStorage AddBankedRings Field 120", "GameState RequestGameOver false false" );
			// The mission count is 40 + 150 = 190, past its 100.
			Assert.Equal( 190, DailyMission.instance.currentData.numCurrent );
			Assert.True( DailyMission.instance.IsJustCompleted() );
		}

		[Fact]
		public void DailyMissionWidgetsShowTheDaysChallengeItsRewardAndTheStartBanner()
		{
			Start( Services.Concat( new[]
			{
				"State=GameState", "State:m_startMode=Game", "Server=ServerInterface,GameServerTest", "Daily=DailyMission", "!Page=GuiTrigger",
				"Open=UIButtonMessage", "Open:target=Page", "Open:functionName=Show", "Page/Progress=DailyMissionProgress",
				"Page/Progress/m_gaugeParts=GaugeParts", "Page/Panel=MissionProgressPanel", "Page/Reward=MenuDailyMissionReward",
				"Page/Notice=DailyRewardNotification", "Page/Notice/m_rouletteFreeToken=MenuBadge", "Page/Notice/m_rouletteCost=MenuCost",
				"Start=MenuDailyMissionStart", "!Start/m_dailyMissionStart"
			} ).ToArray() );
			// Requests the wheel options, which the roulette cost label shows, and posts results;
			// the wait covers the bonus list and the day's count of 65.
			m_commands.Run( "send Server Event_ServerGetWheelOptions" );
			m_commands.Run( "press Post Results" );
			ServerStandIn.RunUntil( () => ServerInterface.DailyMissionBonusList.Count > 0 && DailyMission.instance.currentData.numCurrent == 65 );
			m_commands.Run( "click Open" );
			m_commands.Run( "frames 60" );
			Assert.Equal( "Get 100 rings today", Text( "Page/Progress/m_upThemeLabel" ) );
			Assert.Equal( "65 / 100", Text( "Page/Progress/m_gaugeParts/m_label" ) );
			// 65 of 100 gives 0.65, compared to three decimals.
			Assert.Equal( 0.65f, SceneBuilder.FindPath( "Page/Progress/m_gaugeParts/m_gauge" ).GetComponent<UISlider>().sliderValue, 3 );
			Assert.Equal( "1", Text( "Page/Panel/m_missionRestLabel" ) );
			Assert.Equal( "Daily challenge bonus", Text( "Page/Reward/m_subMessageLabel" ) );
			Assert.EndsWith( "hours left", Text( "Page/Reward/m_timeRemainingLabel" ) );
			Assert.Equal( "1", Text( "Page/Notice/m_rouletteCost/m_costLabel" ) );

			// The generated event shows the daily mission start banner.
			m_commands.Run( "call EventDispatch GenerateEvent OnEggmanDisappeared \"\"" );
			Assert.True( Shown( "Start/m_dailyMissionStart" ) );
		}

		/// <summary>The friends scene with the daily mission page, on a data copy with no notices, the daily mission data as given; the flow stops on the leaderboards page.</summary>
		private static FriendsScene DailyMissionScene( string dailyMissionData = null )
		{
			// The callback edits the copied data before the scene starts: an empty notice list so
			// the flow does not stop on the notice page, and the daily mission reply when one is
			// given.
			FriendsScene scene = new FriendsScene( DailyMissionPage, data =>
			{
				File.WriteAllText( Path.Combine( data, "action", "Message", "getNoticeInfo.json" ), "{ \"statusCode\": 0, \"noticeList\": [] }" );
				if ( dailyMissionData != null )
				{
					File.WriteAllText( Path.Combine( data, "action", "Game", "getDailyMissionData.json" ), dailyMissionData );
				}
			} );
			// The scene is returned running, on the leaderboards page; the callers dispose it
			// through using.
			scene.RunUntil( () => Shown( "Menu/m_leaderboardsPage" ) );
			return scene;
		}

		[Fact]
		public void ANewDailyMissionTakesTheLandingToItsPageWithTheBonusesAndTheDaysReceivedAndNextGoesHome()
		{
			using ( FriendsScene scene = DailyMissionScene() )
			{
				// The next landing; the page shows a mission once, and no other test lands on it.
				MenuStack.MoveToLandingPage();
				// Landing again opens the daily mission page; the wait covers the rows being
				// filled.
				scene.RunUntil( () => Text( DailyWindow + "/Row2/m_targetLabel" ) != "" );
				Assert.Equal( "3", Text( DailyWindow + "/Row2/m_targetLabel" ) );
				// Played two days in a row: the bonuses of one and two days are received; the third, 1000 rings, not yet.
				Assert.True( SceneBuilder.FindPath( DailyWindow + "/Row1/m_completeSprite" ).GetComponent<UISprite>().enabled );
				Assert.False( SceneBuilder.FindPath( DailyWindow + "/Row2/m_completeSprite" ).GetComponent<UISprite>().enabled );
				// The sprite at index 3 of Row2's number reads num_1, matching the third bonus of
				// 1000 rings.
				Assert.Equal( "num_1", SceneBuilder.FindPath( DailyWindow + "/Row2/m_numImage/m_spriteImage[3]" ).GetComponent<UISprite>().spriteName );
				Assert.EndsWith( "hours left", Text( DailyWindow + "/m_timeRemainingLabel" ) );

				// Next on the daily mission page takes the flow to the home page.
				scene.Run( "click Menu/m_dailyMissionPage/Next" );
				scene.Run( "frames 30" );
				Assert.True( Shown( "Menu/m_homePage" ) );
			}
		}

		[Fact]
		public void ADailyMissionPageWhoseRequestIsRefusedShowsTheErrorDialog()
		{
			using ( FriendsScene scene = DailyMissionScene( "{ \"statusCode\": 2 }" ) )
			{
				// Opens the page directly; with status 2 for the daily mission reply, the error
				// dialog shows the restart message and Row0's target label stays empty.
				MenuStack.MoveToPage( SceneBuilder.FindPath( "Menu/m_dailyMissionPage" ).GetComponent<GuiTrigger>(), false );
				scene.RunUntil( () => Shown( "ErrorDialog" ) );
				Assert.Equal( "The game will restart.", Text( "ErrorDialog/m_messageLabel" ) );
				Assert.Equal( "", Text( DailyWindow + "/Row0/m_targetLabel" ) );
			}
		}
	}
}
