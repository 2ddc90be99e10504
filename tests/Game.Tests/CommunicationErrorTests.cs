/*
 * Runs the communication error watcher and its dialog through a scripted scene and checks the
 * message, the buttons, the time scale and the events for each server reply. The constructor
 * registers this object for four dispatched events, whose Event_ handlers count get-wheel-options
 * successes, failures and game resets and record the mode that starts. Dispose unregisters those
 * events and undoes the button block and time scale that a dialog left on screen would keep.
 * Dialog() reduces the dialog to one string, its message followed by the names of the visible
 * buttons, so each test compares a single value. A request made with no ServerStandIn running ends
 * in the Reload dialog, and a status can be forced by writing the getWheelOptions reply into
 * m_data.
 */
using System;
using System.IO;
using Belletra;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The communication error watcher with its dialog, the game server test panel and the game state,
	/// as the README builds the scene, against the stand-in when it runs.
	/// </summary>
	public class CommunicationErrorTests : IDisposable
	{
		/// <summary>
		/// Entries of the form Path:field=value set fields. The Ok, Home and Reload buttons send
		/// Trigger_OkButton, Trigger_HomeButton and Trigger_ReloadButton to ErrorDialog, so a
		/// "click" command reaches the dialog the watcher holds through m_dialogProperties.
		/// </summary>
		private static readonly string[] ErrorScene =
		{
			"Global=LanguageStrings", "State=GameState", "State:m_startMode=Game", "Server=ServerInterface,GameServerTest",
			"Watcher=CommunicationErrorWatcher", "!ErrorDialog=ErrorDialogProperties,GuiTrigger", "ErrorDialog/Notice",
			"ErrorDialog/Notice/Message=UILabel", "ErrorDialog/Notice/Ok=UIButtonMessage", "ErrorDialog/Notice/Home=UIButtonMessage",
			"ErrorDialog/Notice/Reload=UIButtonMessage", "ErrorDialog/Waiting", "ErrorDialog:m_guiTrigger=ErrorDialog",
			"ErrorDialog:m_noticeObject=ErrorDialog/Notice", "ErrorDialog:m_waitingObject=ErrorDialog/Waiting",
			"ErrorDialog:m_okButton=ErrorDialog/Notice/Ok", "ErrorDialog:m_homeButton=ErrorDialog/Notice/Home",
			"ErrorDialog:m_reloadButton=ErrorDialog/Notice/Reload", "ErrorDialog:m_messageLabel=ErrorDialog/Notice/Message",
			"Watcher:m_dialogProperties=ErrorDialog", "ErrorDialog/Notice/Ok:target=ErrorDialog",
			"ErrorDialog/Notice/Ok:functionName=Trigger_OkButton", "ErrorDialog/Notice/Home:target=ErrorDialog",
			"ErrorDialog/Notice/Home:functionName=Trigger_HomeButton", "ErrorDialog/Notice/Reload:target=ErrorDialog",
			"ErrorDialog/Notice/Reload:functionName=Trigger_ReloadButton", "Login=MenuLoginManager", "!Login/LoginPage=GuiTrigger",
			"Login:m_loginPage=Login/LoginPage"
		};

		/// <summary>
		/// Command output is written to TextWriter.Null, so it is discarded.
		/// </summary>
		private readonly Commands m_commands = new Commands( TextWriter.Null );
		/// <summary>
		/// ShownFor writes the reply under this folder, and the constructor creates the folder
		/// before any test runs.
		/// </summary>
		private readonly string m_data = Path.Combine( Path.GetTempPath(), "GameTests-errors" );
		private int m_succeeded;
		private int m_failed;
		private int m_resets;
		/// <summary>
		/// Starts at Initial so the maintenance test can wait for a change to Menu. The test resets
		/// it to Initial before the click.
		/// </summary>
		private GameState.Mode m_startedMode = GameState.Mode.Initial;

		public CommunicationErrorTests()
		{
			Application.persistentDataPath = Path.Combine( Path.GetTempPath(), "GameTests" );
			// Each event name matches a private Event_ method below, which is the method that
			// counts or records that event.
			EventDispatch.RegisterInterest( "ServerGetWheelOptions_Succeeded", this );
			EventDispatch.RegisterInterest( "ServerGetWheelOptions_Failed", this );
			EventDispatch.RegisterInterest( "OnGameReset", this );
			EventDispatch.RegisterInterest( "StartGameState", this );
			// Directory.CreateDirectory also creates the missing parent folders, so action/Spin
			// exists before ShownFor writes into it.
			Directory.CreateDirectory( Path.Combine( m_data, "action/Spin" ) );
			Build();
		}

		public void Dispose()
		{
			// These are the same four names the constructor registers.
			foreach ( string name in new[] { "ServerGetWheelOptions_Succeeded", "ServerGetWheelOptions_Failed", "OnGameReset", "StartGameState" } )
			{
				EventDispatch.UnregisterInterest( name, this );
			}
			EngineLoop.Clear();
			// A test can end with the dialog still up, and the reload test shows timeScale at 0
			// while it is. Without these two lines, buttons would stay blocked and time would stay
			// stopped for the next test.
			GuiTrigger.ButtonBlockOff( GuiTrigger.eButtonBlockMode.Error );
			TimeScaler.SystemScale = 1.0f;
		}

		private void Event_ServerGetWheelOptions_Succeeded()
		{
			++m_succeeded;
		}

		private void Event_ServerGetWheelOptions_Failed()
		{
			++m_failed;
		}

		private void Event_OnGameReset()
		{
			++m_resets;
		}

		private void Event_StartGameState( GameState.Mode mode )
		{
			m_startedMode = mode;
		}

		private static void Build()
		{
			// The single frame lets the new components start before a test presses anything.
			SceneBuilder.Build( ErrorScene );
			EngineLoop.RunFrame();
		}

		private static GameObject Find( string path )
		{
			return SceneBuilder.FindPath( path );
		}

		/// <summary>The dialog's message and its buttons that show, or "none" while it is down.</summary>
		private static string Dialog()
		{
			if ( !Find( "ErrorDialog" ).activeSelf )
			{
				return "none";
			}
			string shown = Find( "ErrorDialog/Notice/Message" ).GetComponent<UILabel>().text;
			foreach ( string button in new[] { "Ok", "Home", "Reload" } )
			{
				// Appends " Ok", " Home" or " Reload" for each active button. For example, the
				// message "Please try again." with only Reload active gives "Please try again.
				// Reload".
				shown += Find( "ErrorDialog/Notice/" + button ).activeSelf ? " " + button : "";
			}
			return shown;
		}

		/// <summary>The dialog once it is up and still, so its buttons take a tap.</summary>
		private static string ShownDialog()
		{
			// First waits until the dialog is active, then runs 15 more frames before reading it.
			ServerStandIn.RunUntil( () => Dialog() != "none" );
			EngineLoop.RunFrames( 15 );
			return Dialog();
		}

		/// <summary>Presses Get Wheel Options against the data folder, whose reply has that status.</summary>
		private string ShownFor( ServerInterface.StatusCode status )
		{
			// The reply holds only the status code as an integer, and each call overwrites the
			// previous reply.
			File.WriteAllText( Path.Combine( m_data, "action/Spin/getWheelOptions.json" ), "{ \"statusCode\": " + (int)status + " }" );
			m_commands.Run( "press Get Wheel Options" );
			return ShownDialog();
		}

		[Fact]
		public void ReloadOnTheDialogSendsTheRequestAgainOnceTheServerAnswers()
		{
			// No ServerStandIn is running yet, so this request fails and the Reload dialog appears
			// with time stopped.
			m_commands.Run( "press Get Wheel Options" );
			Assert.Equal( "Please try again. Reload", ShownDialog() );
			Assert.Equal( 0f, Time.timeScale );
			// The server answers only inside this block, so the Reload click resends the request
			// and it succeeds.
			using ( new ServerStandIn() )
			{
				m_commands.Run( "click ErrorDialog/Notice/Reload" );
				ServerStandIn.RunUntil( () => Dialog() == "none" );
			}
			// The first attempt counts as one failure and the resend counts as one success.
			Assert.Equal( 1, m_failed );
			Assert.Equal( 1, m_succeeded );
			Assert.Equal( 1f, Time.timeScale );
		}

		[Fact]
		public void EachStatusShowsItsMessageAndButtonsOrNothing()
		{
			string[] shown = new string[6];
			using ( new ServerStandIn( m_data ) )
			{
				ServerInterface.StatusCode[] statuses =
				{
					ServerInterface.StatusCode.Maintenance, ServerInterface.StatusCode.RequestReset, ServerInterface.StatusCode.NeededLogin,
					ServerInterface.StatusCode.OtherError, ServerInterface.StatusCode.NotEnoughRings, ServerInterface.StatusCode.WaitingReset
				};
				for ( int i = 0; i < statuses.Length; ++i )
				{
					// Each status gets a freshly built scene, so a dialog or wait state from the
					// previous status does not carry over.
					EngineLoop.Clear();
					Build();
					shown[i] = ShownFor( statuses[i] );
				}
				// The last status run is WaitingReset, and it leaves the watcher waiting for a
				// reset even though no dialog shows.
				Assert.True( CommunicationErrorWatcher.Instance.IsWaitReset );
			}
			// The results in order are: Maintenance and RequestReset offer Ok, NeededLogin offers
			// Reload, OtherError offers Home, and NotEnoughRings and WaitingReset show nothing.
			Assert.Equal( new[]
			{
				"The server is under maintenance. Ok", "The server took too long to answer. Ok", "Please try again. Reload",
				"The game will restart. Home", "none", "none"
			}, shown );
		}

		[Fact]
		public void OkOnMaintenanceResetsTheGameToTheMenuAndSendsNothingAgain()
		{
			using ( new ServerStandIn( m_data ) )
			{
				Assert.Equal( "The server is under maintenance. Ok", ShownFor( ServerInterface.StatusCode.Maintenance ) );
				m_startedMode = GameState.Mode.Initial;
				m_commands.Run( "click ErrorDialog/Notice/Ok" );
				ServerStandIn.RunUntil( () => m_startedMode != GameState.Mode.Initial );
				// Lets the dialog finish closing before it is read below.
				EngineLoop.RunFrames( 15 );
			}
			Assert.Equal( 1, m_resets );
			Assert.Equal( GameState.Mode.Menu, m_startedMode );
			Assert.Equal( "none", Dialog() );
			// A single failed reply with no success shows that Ok did not resend the request.
			Assert.Equal( 1, m_failed );
			Assert.Equal( 0, m_succeeded );
		}

		[Fact]
		public void AFailedDownloadIsLoadedAgainByReloadWithItsCallbacks()
		{
			// No server is running, so this texture request fails and its failure callback runs
			// once.
			string url = Env.MakeFileURL( "Texture/chao/400000.png", true );
			Texture2D loaded = null;
			int failures = 0;
			AssetBundleRequest request = AssetBundleManager.Instance.Request( url, url, 0, AssetBundleRequest.Type.TEXTURE,
				result => loaded = result.Texture, result => ++failures, false );
			// Putting the request on the watch list makes its failure raise the same Reload dialog
			// that a server request does.
			CommunicationErrorWatcher.Instance.AddWatchList( request );
			Assert.Equal( "Please try again. Reload", ShownDialog() );
			using ( new ServerStandIn() )
			{
				m_commands.Run( "click ErrorDialog/Notice/Reload" );
				ServerStandIn.RunUntil( () => Dialog() == "none" );
			}
			// The failure callback ran once, and after Reload the success callback delivered the
			// texture.
			Assert.Equal( 1, failures );
			Assert.NotNull( loaded );
		}
	}
}
