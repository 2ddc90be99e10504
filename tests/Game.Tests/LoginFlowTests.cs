using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Belletra;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The platform start and the login flow in the scene the README runs, against the stand-in hosted
	/// here: the menu mode asks MenuStack for its landing page, MenuFlow answers with the login, and the
	/// login page's MenuServerLoginEnable starts MenuServerLogin.
	/// </summary>
	public class LoginFlowTests : IDisposable
	{
		/// <summary>
		/// Login and Leaderboards start inactive. Platform's m_loginPage and m_menuLeaderboard
		/// fields are wired to them by path.
		/// </summary>
		private static readonly string[] LoginScene =
		{
			"State=GameState", "Menu=MenuStack", "!Menu/m_firstStartPage=GuiTrigger", "Global State=LanguageStrings",
			"Platform=BelletraComponents,PlugInController,ServerInterface,ClientDataVersionWatcher,MenuServerLogin,MenuLoginManager,MenuLeaderboardInitializer",
			"!Login=GuiTrigger,MenuServerLoginEnable", "Loading=GuiTrigger,MenuLoadRequiredData",
			"!Leaderboards=GuiTrigger,MenuLeaderboard", "Leaderboards/m_entryTemplate=UIDragPanelContents,UIDragCamera",
			"Platform:m_loginPage=Login", "Platform:m_menuLeaderboard=Leaderboards"
		};

		// The quit dialog over the landing page, which holds a button.
		private static readonly string[] QuitDialog =
		{
			"Menu/m_firstStartPage/Play=UIButtonMessage", "Menu/m_firstStartPage/Play:target=Menu/m_firstStartPage", "Menu/m_firstStartPage/Play:functionName=Show",
			"Quit=MenuQuitGameManager", "!Quit/Dialog=GuiTrigger,MenuQuitGame", "Quit:m_dialog=Quit/Dialog",
			"Quit/Dialog/Ok=UIButtonMessage", "Quit/Dialog/Ok:target=Quit/Dialog", "Quit/Dialog/Ok:functionName=Trigger_OkButton",
			"Quit/Dialog/Close=UIButtonMessage", "Quit/Dialog/Close:target=Quit/Dialog", "Quit/Dialog/Close:functionName=Trigger_CloseButton"
		};

		/// <summary>
		/// Served by default; tests that change the data work on a copy, so this folder itself is
		/// never edited.
		/// </summary>
		private static readonly string ServedData = Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "data" );

		private readonly Commands m_commands = new Commands( TextWriter.Null );
		private readonly List<bool> m_ends = new List<bool>();
		/// <summary>
		/// Created in Start rather than at construction, because the folder it serves depends on
		/// the test's change.
		/// </summary>
		private ServerStandIn m_server;

		public LoginFlowTests()
		{
			ServerStandIn.EmptyDataFolder( "GameLoginTests" );
			// Instance can be null before any login has run. When it is set, versions left by an
			// earlier test are reset so that the version asserts reflect this test's load.
			if ( FileVersionManager.Instance != null )
			{
				FileVersionManager.Instance.ResetAllVersion();
			}
			EventDispatch.RegisterInterest( "OnEndLoginFlow", this );
		}

		public void Dispose()
		{
			EventDispatch.UnregisterInterest( "OnEndLoginFlow", this );
			EngineLoop.Clear();
			m_server.Dispose();
			SocialPlatform.m_inst = null;
			MenuFlow.ResetFlow();
			// A refused login leaves actionServerType on APPLICATION, so both server types go back
			// to RELEASE for the next test.
			Env.actionServerType = Env.ActionServerType.RELEASE;
			Env.fileServerType = Env.FileServerType.RELEASE;
			// Time is stopped while the login page is up; the Login block and the time scale are
			// put back in case a test ends with either still set.
			GuiTrigger.ButtonBlockOff( GuiTrigger.eButtonBlockMode.Login );
			TimeScaler.SystemScale = 1.0f;
		}

		/// <summary>
		/// isChanged is not used; only success or failure is recorded, in order.
		/// </summary>
		private void Event_OnEndLoginFlow( bool isSuccess, bool isChanged )
		{
			m_ends.Add( isSuccess );
		}

		/// <summary>Starts the scene against the stand-in's data, or a copy of it that the change makes.</summary>
		private void Start( Action<string> changeData = null, string[] more = null )
		{
			// Unchanged runs read the shared folder; a change gets a fresh copy under
			// GameLoginTestsServer.
			string data = ServedData;
			if ( changeData != null )
			{
				data = ServerStandIn.CopyData( "GameLoginTestsServer" );
				changeData( data );
			}
			m_server = new ServerStandIn( data );
			// more is appended after LoginScene, so it can add children under Menu or new roots
			// such as Quit.
			SceneBuilder.Build( LoginScene.Concat( more ?? new string[0] ).ToArray() );
			EngineLoop.RunFrame();
		}

		private void RunUntilEnds( int count )
		{
			// Waits until m_ends holds count entries, so RunUntilEnds(2) waits for a second flow
			// to end.
			ServerStandIn.RunUntil( () => m_ends.Count == count );
			m_commands.Run( "frames 15" );
		}

		private static bool IsActive( string path )
		{
			// Uses activeSelf, so a page counts as shown by its own flag whatever its parents are.
			return SceneBuilder.FindPath( path ).activeSelf;
		}

		[Fact]
		public void PlatformStartAndGuestLoginLoadTheDataAndEndOnTheLandingPage()
		{
			Start();
			Assert.True( IsActive( "Login" ) );
			// Time scale is 0 while the login page is shown and is back to 1 once the flow ends.
			Assert.Equal( 0.0f, Time.timeScale );
			RunUntilEnds( 1 );

			// Version 1 of both files, together with the database and string values, shows the
			// required data was loaded from the served folder.
			Assert.Equal( 1, FileVersionManager.Instance.GetInfo( Constants.FILE_UPDATE_LIST ).currentVersion );
			Assert.Equal( 1, FileVersionManager.Instance.GetInfo( Constants.FILE_DATABASE ).currentVersion );
			Assert.Equal( "undefined", NetBase.undefinedComparer );
			Assert.Equal( 1.5f, DbManager.Instance.GetDbCtrGame().GetDbGameInfo().ForwardAttackRecoveryTime );
			Assert.Equal( "Rings", LanguageStrings.First.GetString( "results_rings" ) );
			Assert.Equal( new[] { true }, m_ends );
			Assert.Equal( "session-0001", ServerInterface.LoginState.sessionId );
			Assert.Equal( "10000001", ServerInterface.LoginState.m_altLineId );
			Assert.True( IsActive( "Menu/m_firstStartPage" ) );
			Assert.False( IsActive( "Login" ) );
			Assert.Equal( 1.0f, Time.timeScale );
		}

		[Fact]
		public void TheBackKeyOpensTheQuitDialogOnceTheLoginReachesTheLandingPageAndItBlocksThePageAndStopsTimeUntilClosed()
		{
			Start( null, QuitDialog );
			// Escape pressed before the flow ends opens nothing. After the flow ends, Escape opens
			// the quit dialog, which stops time and disables the landing page's Play button.
			m_commands.Run( "key Escape" );
			m_commands.Run( "frames 10" );
			Assert.False( IsActive( "Quit/Dialog" ) );
			RunUntilEnds( 1 );

			m_commands.Run( "key Escape" );
			m_commands.Run( "frames 10" );
			Assert.True( IsActive( "Quit/Dialog" ) );
			Assert.Equal( 0f, Time.timeScale );
			Assert.False( SceneBuilder.FindPath( "Menu/m_firstStartPage/Play" ).GetComponent<UIButtonMessage>().enabled );

			// Close hides the dialog, restarts time and enables Play again.
			m_commands.Run( "click Quit/Dialog/Close" );
			m_commands.Run( "frames 10" );
			Assert.False( IsActive( "Quit/Dialog" ) );
			Assert.Equal( 1f, Time.timeScale );
			Assert.True( SceneBuilder.FindPath( "Menu/m_firstStartPage/Play" ).GetComponent<UIButtonMessage>().enabled );

			m_commands.Run( "key Escape" );
			m_commands.Run( "frames 10" );
			Assert.False( m_commands.Run( "click Quit/Dialog/Ok" ) );
		}

		[Fact]
		public void ALaterLoginGoesThroughServerReLogin()
		{
			Start();
			RunUntilEnds( 1 );
			// As the error watcher's timeout treatment and a purchase ask for it.
			Assert.True( MenuLoginManager.Instance.Show( MenuLoginManager.Mode.RESUME ) );
			// The RESUME show runs a second flow, which succeeds with a new session id and leaves
			// the login page hidden.
			RunUntilEnds( 2 );

			Assert.Equal( new[] { true, true }, m_ends );
			Assert.Equal( "session-0002", ServerInterface.LoginState.sessionId );
			Assert.False( IsActive( "Login" ) );
		}

		[Fact]
		public void LoginTheServerRefusesEndsTheFlowAsFailedAfterOneSwitchOfServers()
		{
			// A login reply with statusCode 9 makes the flow switch once to the APPLICATION server
			// and then end as failed. Neither the landing page nor the login page is left shown,
			// and time runs again.
			Start( data => File.WriteAllText( Path.Combine( data, "action", "Login", "login.json" ), "{ \"statusCode\": 9 }" ) );
			RunUntilEnds( 1 );

			Assert.Equal( new[] { false }, m_ends );
			Assert.Equal( Env.ActionServerType.APPLICATION, Env.actionServerType );
			Assert.False( IsActive( "Menu/m_firstStartPage" ) );
			Assert.False( IsActive( "Login" ) );
			Assert.Equal( 1.0f, Time.timeScale );
		}

		[Fact]
		public void DataFileMissingDuringTheRequiredDataLoadFailsTheLogin()
		{
			// Removing the database file from the copy makes the required-data load after the
			// login fail, which ends the flow as failed.
			Start( data => File.Delete( Path.Combine( data, "file", "Common", "Database", "database_00000001.bytes" ) ) );
			RunUntilEnds( 1 );

			Assert.Equal( new[] { false }, m_ends );
			Assert.False( IsActive( "Menu/m_firstStartPage" ) );
			Assert.False( IsActive( "Login" ) );
		}
	}
}
