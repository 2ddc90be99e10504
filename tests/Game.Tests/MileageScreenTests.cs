/*
 * Runs the mileage screen as the last step of the results flow. ShowAfterARun starts a
 * ServerStandIn, builds ScreenScene, loads the database and posts a 1200 m run through the
 * GameServerTest panel. Once the reply has brought two maps, it moves the results page on to
 * Menu/Mileage and waits until the player marker has moved. The tests then follow the window's
 * Close button into the special sale popup or back to the menu. StartGameState modes, mileage
 * requests and reset requests are counted through Event_ handlers registered in the constructor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Belletra;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The mileage screen, the last of the results, in the scene the README runs, against the stand-in
	/// hosted here: the results are posted from the game server test panel, the results page hands on
	/// to the mileage page, and the window's Close button is wired to the screen.
	/// </summary>
	public class MileageScreenTests : IDisposable
	{
		private const string Window = "Menu/Mileage/Window";
		private const string Map = Window + "/m_camera/m_mapObject[0]";

		/// <summary>
		/// The menu starts in ResultsMenu mode, and the results page names Menu/Mileage as its next
		/// screen. Close targets Trigger_ClosePage on that screen and is the window's
		/// m_buttonObject, which the window keeps hidden until the player's run along the map ends.
		/// </summary>
		private static readonly string[] ScreenScene =
		{
			"Boot=BelletraComponents", "Server=ServerInterface,GameServerTest", "Watcher=CommunicationErrorWatcher", "Global State=LanguageStrings",
			"!ErrorDialog=ErrorDialogProperties,GuiTrigger", "ErrorDialog:m_guiTrigger=ErrorDialog", "Watcher:m_dialogProperties=ErrorDialog",
			"Menu=GameState,PlugInController,MenuLoginManager,MenuStack", "Menu:m_startMode=ResultsMenu", "!Menu/m_loginPage=GuiTrigger",
			"!Menu/m_backgroundPage", "!Menu/m_resultsPage=GuiTrigger,ResultsFlowScreen", "Menu/m_resultsPage:m_requiresBackground=False",
			"Menu/m_resultsPage:m_nextScreen=Menu/Mileage", "!Menu/Mileage=GuiTrigger,MileageScreen", "Menu/Mileage:m_requiresBackground=False",
			"Dialogs=DialogStack", "!Dialogs/SpecialSalePopup=GuiTrigger,PopupSpecialSale",
			Window + "=MenuMileageWindow", Window + "/m_camera=MenuMileageMapCamera,Camera", Map + "=MenuMileageMap",
			"!" + Map + "/m_eventTemplate=MenuMileageMapObject", Map + "/m_eventTemplate:m_moveEndReceiver=",
			Window + "/m_player=MenuMileageMapObject", Window + "/m_player:m_moveEndReceiver=" + Window,
			Window + "/Close=UIButtonMessage", Window + "/Close:target=Menu/Mileage", Window + "/Close:functionName=Trigger_ClosePage",
			Window + ":m_buttonObject=" + Window + "/Close"
		};

		private readonly Commands m_commands = new Commands( TextWriter.Null );
		/// <summary>
		/// Modes started through StartGameState. ShowAfterARun clears this list just before the
		/// results page moves on, so only the starts caused by Close are counted.
		/// </summary>
		private readonly List<GameState.Mode> m_started = new List<GameState.Mode>();
		private int m_mileageRequests;
		private int m_resetRequests;
		/// <summary>
		/// Assigned only in ShowAfterARun, not in the constructor. Dispose calls m_server.Dispose,
		/// so every test must go through ShowAfterARun first.
		/// </summary>
		private ServerStandIn m_server;

		public MileageScreenTests()
		{
			ServerStandIn.EmptyDataFolder( "GameMileageScreenTests" );
			foreach ( string name in new[] { "ServerGetMileageData", "StartGameState", "RequestGameReset" } )
			{
				EventDispatch.RegisterInterest( name, this );
			}
		}

		public void Dispose()
		{
			foreach ( string name in new[] { "ServerGetMileageData", "StartGameState", "RequestGameReset" } )
			{
				EventDispatch.UnregisterInterest( name, this );
			}
			EngineLoop.Clear();
			m_server.Dispose();
			FileVersionManager.Instance.ResetAllVersion();
			// Resets the static distance, sale item, error button block and time scale this run
			// changed, so the next test starts from defaults.
			ScoreTracker.SonicDistanceTravelled = 0;
			ServerInterface.SpecialSaleItem.m_itemId = 0;
			GuiTrigger.ButtonBlockOff( GuiTrigger.eButtonBlockMode.Error );
			TimeScaler.SystemScale = 1.0f;
		}

		private void Event_ServerGetMileageData()
		{
			++m_mileageRequests;
		}

		private void Event_StartGameState( GameState.Mode mode )
		{
			m_started.Add( mode );
		}

		private void Event_RequestGameReset()
		{
			++m_resetRequests;
		}

		private static GameObject Find( string path )
		{
			return SceneBuilder.FindPath( path );
		}

		/// <summary>
		/// Posts the results of a run of 1200 m from the stand-in's data folder or the one given, and
		/// moves on from the results page to the mileage screen once the database has come, until the
		/// player runs.
		/// </summary>
		private void ShowAfterARun( string data = null )
		{
			// A null folder uses the default served data; DataWithoutASale passes its edited copy
			// instead.
			m_server = new ServerStandIn( data );
			SceneBuilder.Build( ScreenScene );
			EngineLoop.RunFrames( 12 );
			FileVersionManager.Instance.GetInfo( Constants.FILE_DATABASE ).SetNewVersion( 1, "database_00000001.bytes" );
			DbManager.Instance.ReDownload();
			// The distance the posted results carry, 1200 m; the reply's mileage ends 600 into the
			// second map.
			ScoreTracker.SonicDistanceTravelled = 1200;
			// Cleared so that waiting for exactly two maps can only be satisfied by this post's
			// reply.
			ServerInterface.MileageState.mapList.Clear();
			m_commands.Run( "press Post Results" );
			ServerStandIn.RunUntil( () => DbManager.Instance.IsLoaded && ServerInterface.MileageState.mapList.Count == 2 );
			m_commands.Run( "send Menu/m_resultsPage ShowScreen" );
			EngineLoop.RunFrames( 20 );
			// Drops any modes started while the results page was shown, so the assertions see only
			// what follows the move to the mileage screen.
			m_started.Clear();
			m_commands.Run( "send Menu/m_resultsPage Trigger_ShowNextResultsScreen" );
			// Returns once the player has passed 200, that is, while the run along the map is
			// still under way.
			ServerStandIn.RunUntil( () => Find( Window + "/m_player" ).GetComponent<MenuMileageMapObject>().distance > 200 );
		}

		/// <summary>A copy of the stand-in's data whose results reply gives no sale item.</summary>
		private static string DataWithoutASale()
		{
			string copy = ServerStandIn.CopyData( "GameMileageNoSale" );
			string results = Path.Combine( copy, "action/Game/postGameResults.json" );
			// Keeps every line without the specialSaleItem key, so the results reply carries no
			// sale item; this needs the key and its value on the removed lines only.
			File.WriteAllLines( results, Array.FindAll( File.ReadAllLines( results ), line => !line.Contains( "specialSaleItem" ) ) );
			return copy;
		}

		[Fact]
		public void TheScreenShowsTheRunOnTheMapAndItsCloseOffersTheSaleThenReturnsToTheMenu()
		{
			ShowAfterARun();
			MenuMileageMapObject player = Find( Window + "/m_player" ).GetComponent<MenuMileageMapObject>();
			Assert.True( Find( "Menu/Mileage" ).activeSelf );
			Assert.False( Find( Window + "/Close" ).activeSelf );
			// Close comes back only when the player's run ends, at 600 on the second map (index
			// 1), and the screen has made no mileage request of its own.
			ServerStandIn.RunUntil( () => Find( Window + "/Close" ).activeSelf );
			Assert.Equal( 600f, player.distance );
			Assert.Equal( 1, ServerInterface.MileageState.currentMapIndex );
			Assert.Equal( 0, m_mileageRequests );

			// With a sale item in the reply, Close first opens the sale popup showing x10 and
			// starts no game state.
			m_commands.Run( "click " + Window + "/Close" );
			EngineLoop.RunFrames( 20 );
			Assert.True( Find( "Dialogs/SpecialSalePopup" ).activeSelf );
			Assert.Equal( "x10", Find( "Dialogs/SpecialSalePopup/m_num" ).GetComponent<UILabel>().text );
			Assert.Empty( m_started );

			// Deleted here so that the assertion after closing the popup proves the return to the
			// menu writes GameData.json again.
			File.Delete( Path.Combine( Application.persistentDataPath, "GameData.json" ) );
			m_commands.Run( "send Dialogs/SpecialSalePopup Trigger_CloseButton" );
			ServerStandIn.RunUntil( () => m_started.Count > 0 );
			Assert.Equal( GameState.Mode.Menu, Assert.Single( m_started ) );
			Assert.True( File.Exists( Path.Combine( Application.persistentDataPath, "GameData.json" ) ) );
			Assert.Equal( 0, m_resetRequests );
		}

		[Theory]
		[InlineData( false )]
		[InlineData( true )]
		public void WithoutASaleCloseReturnsToTheMenuAfterHalfASecondOrResetsTheGameWhileAResetIsAwaited( bool waitingReset )
		{
			string data = DataWithoutASale();
			// Makes the wheel options reply carry WaitingReset, so pressing Get Wheel Options sets
			// the watcher's wait-for-reset state.
			File.WriteAllText( Path.Combine( data, "action/Spin/getWheelOptions.json" ), "{ \"statusCode\": " + (int)ServerInterface.StatusCode.WaitingReset + " }" );
			ShowAfterARun( data );
			ServerStandIn.RunUntil( () => Find( Window + "/Close" ).activeSelf );
			if ( waitingReset )
			{
				m_commands.Run( "press Get Wheel Options" );
				ServerStandIn.RunUntil( () => CommunicationErrorWatcher.Instance.IsWaitReset );
			}

			// Close does nothing visible within 12 frames and has acted by frame 16. Without a
			// sale it never opens the popup; it either starts the menu once or, while a reset is
			// awaited, requests one reset instead.
			m_commands.Run( "click " + Window + "/Close" );
			EngineLoop.RunFrames( 12 );
			Assert.Empty( m_started );
			Assert.Equal( 0, m_resetRequests );
			EngineLoop.RunFrames( 4 );
			Assert.False( Find( "Dialogs/SpecialSalePopup" ).activeSelf );
			if ( waitingReset )
			{
				Assert.Empty( m_started );
				Assert.Equal( 1, m_resetRequests );
			}
			else
			{
				Assert.Equal( GameState.Mode.Menu, Assert.Single( m_started ) );
				Assert.Equal( 0, m_resetRequests );
			}
		}
	}
}
