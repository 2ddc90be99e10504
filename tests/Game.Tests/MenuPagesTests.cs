/*
 * Checks which pages MenuStack shows as taps, sent triggers and static calls move between them.
 * The scene is built from MenuScene plus entries given by each test. Shown lists the names of the
 * active GuiTriggers under Menu, because GetComponentsInChildren skips inactive objects by
 * default; each assertion is therefore the visible page set in hierarchy order. Start builds the
 * scene and runs 12 frames, and Run follows each command with 20 frames so page moves finish. The
 * constructor points persistentDataPath at a temp folder and resets MenuFlow, and Dispose clears
 * the engine loop and the static menu state.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The menu stack and its pages as the README starts them, driven through the Player's commands.
	/// </summary>
	public class MenuPagesTests : System.IDisposable
	{
		/// <summary>The menu's pages that a scene holds only because MenuStack names them: inactive, with nothing on them.</summary>
		internal static readonly string[] IdlePages = new[] { "firstStart", "noticeInfo", "dailyReward", "leaderboards", "landing", "pause", "home", "redStarRingPurchase", "energyPurchase", "chaoTokenExchange", "dailyMission" }
			.Select( p => "!Menu/m_" + p + "Page" ).ToArray();

		/// <summary>
		/// An empty m_destinationPage makes a button go back rather than to a named page, as the
		/// Back tests show.
		/// </summary>
		private static readonly string[] MenuScene = new[]
		{
			"Menu=GameState,PlugInController,MenuLoginManager,MenuStack", "!Menu/m_loginPage", "!Menu/m_backgroundPage",
			"!Menu/m_resultsPage=GuiTrigger", "Menu/m_resultsPage/Shop=MoveToPageProperties", "Menu/m_resultsPage/Shop:m_destinationPage=Menu/m_ringPurchasePage",
			"Menu/m_resultsPage/Back=MoveToPageProperties", "Menu/m_resultsPage/Back:m_destinationPage=",
			"!Menu/m_ringPurchasePage=GuiTrigger", "Menu/m_ringPurchasePage/Back=MoveToPageProperties", "Menu/m_ringPurchasePage/Back:m_destinationPage="
		}.Concat( IdlePages ).ToArray();

		private readonly Commands m_commands = new Commands( TextWriter.Null );

		public MenuPagesTests()
		{
			// Set before any scene is built, so anything saved goes to a temp folder.
			Application.persistentDataPath = Path.Combine( Path.GetTempPath(), "GameTests" );
			MenuFlow.ResetFlow();
		}

		public void Dispose()
		{
			EngineLoop.Clear();
			SocialPlatform.m_inst = null;
			MenuFlow.ResetFlow();
		}

		private void Start( params string[] values )
		{
			// Entries given by the test come after MenuScene, so a test can set fields such as
			// m_startMode or add buttons.
			SceneBuilder.Build( MenuScene.Concat( values ) );
			m_commands.Run( "frames 12" );
		}

		private void Run( string command )
		{
			m_commands.Run( command );
			// 20 frames let a page move finish before the next assertion.
			m_commands.Run( "frames 20" );
		}

		private static string[] Shown()
		{
			return SceneBuilder.FindPath( "Menu" ).GetComponentsInChildren<GuiTrigger>().Select( p => p.name ).ToArray();
		}

		[Fact]
		public void ButtonsMoveToAPageAndBackWithTheBackgroundEachPageNeeds()
		{
			// m_requiresBackground=False keeps the background hidden while the results page shows;
			// moving to the ring purchase page brings it in.
			Start( "Menu:m_startMode=ResultsMenu", "Menu/m_resultsPage:m_requiresBackground=False" );
			Assert.Equal( new[] { "m_resultsPage" }, Shown() );
			Run( "click Menu/m_resultsPage/Shop" );
			Assert.Equal( new[] { "m_backgroundPage", "m_ringPurchasePage" }, Shown() );
			Run( "click Menu/m_ringPurchasePage/Back" );
			Assert.Equal( new[] { "m_resultsPage" }, Shown() );
		}

		[Fact]
		public void LandingPageFollowsTheFlowFromLoginToFirstStartToNotices()
		{
			Start();
			Assert.Equal( new[] { "m_loginPage" }, Shown() );
			SocialPlatform.Login();
			// Two frames let the login settle. The first landing request then shows firstStart,
			// and the second shows the notices.
			m_commands.Run( "frames 2" );
			MenuStack.MoveToLandingPage();
			m_commands.Run( "frames 20" );
			Assert.Equal( new[] { "m_loginPage", "m_backgroundPage", "m_firstStartPage" }, Shown() );
			MenuStack.MoveToLandingPage();
			m_commands.Run( "frames 20" );
			Assert.Equal( new[] { "m_loginPage", "m_backgroundPage", "m_noticeInfoPage" }, Shown() );
		}

		[Fact]
		public void BackFromTheOnlyPageAndASecondTapDuringAMoveAreIgnored()
		{
			Start( "Menu:m_startMode=ResultsMenu" );
			Run( "click Menu/m_resultsPage/Back" );
			// Back with no page beneath is ignored: the results page stays, with its background.
			Assert.Equal( new[] { "m_backgroundPage", "m_resultsPage" }, Shown() );
			// This first Shop tap gets no frames, so the second tap arrives during the move and is
			// ignored, and only one ring purchase page opens.
			m_commands.Run( "click Menu/m_resultsPage/Shop" );
			Run( "click Menu/m_resultsPage/Shop" );
			Assert.Equal( new[] { "m_backgroundPage", "m_ringPurchasePage" }, Shown() );
			Run( "click Menu/m_ringPurchasePage/Back" );
			Assert.Equal( new[] { "m_backgroundPage", "m_resultsPage" }, Shown() );
		}

		[Fact]
		public void AResetFromTheResultsLandsOnTheLoginPageAndFromAPageOnTheFirstPage()
		{
			Start( "Menu:m_startMode=ResultsMenu", "Menu/m_resultsPage:m_requiresBackground=False", "Menu/m_resultsPage/Reset=GameResetButton",
				"Menu/m_firstStartPage/Shop=MoveToPageProperties", "Menu/m_firstStartPage/Shop:m_destinationPage=Menu/m_ringPurchasePage",
				"Menu/m_ringPurchasePage/Reset=GameResetButton" );
			// From the results page a reset lands on the login page in Menu mode; from a page over
			// firstStart it returns to firstStart.
			m_commands.Run( "send Menu/m_resultsPage/Reset Trigger_ResetTheGame" );
			m_commands.Run( "frames 30" );
			Assert.Equal( new[] { "m_loginPage" }, Shown() );
			Assert.Equal( GameState.Mode.Menu, GameState.GetMode() );

			SocialPlatform.Login();
			m_commands.Run( "frames 2" );
			MenuStack.MoveToLandingPage();
			m_commands.Run( "frames 20" );
			Run( "click Menu/m_firstStartPage/Shop" );
			Assert.Equal( new[] { "m_loginPage", "m_backgroundPage", "m_ringPurchasePage" }, Shown() );
			m_commands.Run( "send Menu/m_ringPurchasePage/Reset Trigger_ResetTheGame" );
			m_commands.Run( "frames 30" );
			Assert.Equal( new[] { "m_loginPage", "m_backgroundPage", "m_firstStartPage" }, Shown() );
		}

		[Fact]
		public void AResetAskedWhileARequestIsOpenRunsOnlyAfterItsReply()
		{
			// A server on the stand-in's address that answers only when the test lets it.
			HttpListener server = new HttpListener();
			// Listening before the scene starts lets the test hold the player-state request open
			// until it writes a reply.
			server.Prefixes.Add( "http://127.0.0.1:8780/" );
			server.Start();
			try
			{
				Start( "Menu:m_startMode=ResultsMenu", "Menu/m_resultsPage:m_requiresBackground=False", "Menu/m_resultsPage/Reset=GameResetButton", "Server=ServerInterface" );
				m_commands.Run( "send Menu/m_resultsPage/Reset Trigger_ResetTheGame" );
				m_commands.Run( "frames 10" );
				// The accepted request is the one the ServerRetrievePlayerState event sends. While
				// it is open, the reset waits and the mode stays ResultsMenu.
				IAsyncResult request = server.BeginGetContext( null, null );
				m_commands.Run( "event ServerRetrievePlayerState" );
				m_commands.Run( "frames 3" );
				Assert.Equal( GameState.Mode.ResultsMenu, GameState.GetMode() );

				// The reply body is read from the served data folder. Once it is written and
				// closed, 4 frames let the pending reset finish into Menu mode.
				byte[] reply = File.ReadAllBytes( Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "data/action/Player/getPlayerState.json" ) );
				HttpListenerResponse response = server.EndGetContext( request ).Response;
				response.OutputStream.Write( reply, 0, reply.Length );
				response.Close();
				m_commands.Run( "frames 4" );
				Assert.Equal( GameState.Mode.Menu, GameState.GetMode() );
			}
			finally
			{
				// Closing in finally frees the port even when an assert fails.
				server.Close();
			}
		}

		[Fact]
		public void StartingTheGameClosesTheMenuAndItsBackground()
		{
			Start( "Menu:m_startMode=ResultsMenu" );
			// A reset into Game mode closes every page, the background included, so no GuiTrigger
			// under Menu stays active.
			GameState.RequestReset( GameState.Mode.Game );
			m_commands.Run( "frames 20" );
			Assert.Empty( Shown() );
		}
	}
}
