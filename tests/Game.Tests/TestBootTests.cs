/*
 * Checks the boot test scene by building it, running one frame and registering for two events
 * before each test, then pressing buttons through Commands. Results are read from which screen
 * objects are active, from GUIScreen.Controls and from what PropertyStore hands back on load.
 * Dispose unregisters and clears the engine loop, so each test starts from a fresh scene. Parallel
 * runs are turned off because every test uses the same static scene, loop, event and store state.
 */
using System.IO;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior( DisableTestParallelization = true )]

namespace Game.Tests
{
	/// <summary>
	/// The test boot scene as the README starts it, driven through the Player's commands.
	/// </summary>
	public class TestBootTests : System.IDisposable
	{
		/// <summary>
		/// Only mTestMain has no leading '!', and the first test expects it to be the only screen
		/// active at start.
		/// </summary>
		private static readonly string[] BootScene =
		{
			"TestBoot=TestBootRoot,TestBootState", "TestBoot/mTestMain=TestBoot_TestMain", "!TestBoot/mTestServer=TestBoot_TestServer",
			"!TestBoot/mTestTexture", "!TestBoot/mTestAssetBundle", "!TestBoot/mTestRsa", "!TestBoot/mTestPurchase"
		};

		/// <summary>
		/// Command output goes to TextWriter.Null and is dropped.
		/// </summary>
		private readonly Commands m_commands = new Commands( TextWriter.Null );
		private bool m_destroyedAnnounced;
		/// <summary>
		/// Stays null until a PropertyStore.Load raises OnGameDataLoaded.
		/// </summary>
		private ActiveProperties m_loaded;

		public TestBootTests()
		{
			Application.persistentDataPath = Path.Combine( Path.GetTempPath(), "GameTests" );
			SceneBuilder.Build( BootScene );
			// One frame lets the scene's components start before any command or event runs.
			EngineLoop.RunFrame();
			// The private Event_ handlers below match these event names, and this class never
			// calls them itself.
			EventDispatch.RegisterInterest( TestBootRoot.OnDestroiedEventName, this );
			EventDispatch.RegisterInterest( "OnGameDataLoaded", this );
		}

		public void Dispose()
		{
			EventDispatch.UnregisterInterest( TestBootRoot.OnDestroiedEventName, this );
			EventDispatch.UnregisterInterest( "OnGameDataLoaded", this );
			EngineLoop.Clear();
		}

		private static string[] ActiveScreens()
		{
			// GetComponentsInChildren skips inactive objects by default, so only the active
			// screens' names come back.
			return SceneBuilder.FindPath( "TestBoot" ).GetComponentsInChildren<TestBoot_TestBase>().Select( s => s.name ).ToArray();
		}

		private void Event_OnDestroiedTestBoot()
		{
			m_destroyedAnnounced = true;
		}

		private void Event_OnGameDataLoaded( ActiveProperties activeProperties )
		{
			m_loaded = activeProperties;
		}

		[Fact]
		public void FlowEventSwitchesTheActiveScreen()
		{
			Assert.Equal( new[] { "mTestMain" }, ActiveScreens() );
			m_commands.Run( "press Test Rsa" );
			Assert.Equal( new[] { "mTestRsa" }, ActiveScreens() );
			// Back returns to the main menu first, where the Test Purchase button is.
			m_commands.Run( "press Back" );
			m_commands.Run( "press Test Purchase" );
			Assert.Equal( new[] { "mTestPurchase" }, ActiveScreens() );
		}

		[Fact]
		public void GoGameDestroysTheBootAndAnnouncesIt()
		{
			m_commands.Run( "press Go Game" );
			// FindPath gives null once the boot root is gone.
			Assert.Null( SceneBuilder.FindPath( "TestBoot" ) );
			Assert.True( m_destroyedAnnounced );
		}

		[Fact]
		public void RsaScreenRoundTripsTheTypedText()
		{
			m_commands.Run( "press Test Rsa" );
			m_commands.Run( "type 0 round trip" );
			m_commands.Run( "press Encrypt" );
			// The third control line is expected to hold the encrypted text field.
			string encrypted = GUIScreen.Controls[2];
			Assert.StartsWith( "field 1 \"", encrypted );
			// Only checks that something long was produced, not its content.
			Assert.True( encrypted.Length > 300 );
			m_commands.Run( "press Decrypt" );
			Assert.Contains( "label \"Decrypted : round trip\"", GUIScreen.Controls );
		}

		[Fact]
		public void ServerScreenMovesBetweenSubViewsAndBackToTheBootMenu()
		{
			m_commands.Run( "press Test Server" );
			m_commands.Run( "press Spin" );
			Assert.Contains( "button \"Commit WoF\"", GUIScreen.Controls );
			m_commands.Run( "press Back" );
			Assert.Contains( "button \"Leaderboard\"", GUIScreen.Controls );
			m_commands.Run( "press Back" );
			Assert.True( SceneBuilder.FindPath( "TestBoot/mTestMain" ).activeSelf );
			Assert.False( SceneBuilder.FindPath( "TestBoot/mTestServer" ).activeSelf );
		}

		/// <summary>
		/// What Save writes comes back through Load, common values shadow game values, and Reset Player
		/// Data forgets both.
		/// </summary>
		[Fact]
		public void SavedValuesLoadBackAndResetForgetsThem()
		{
			PropertyStore.Store<int>( "Score", 120 );
			PropertyStore.Store<string>( "Talk", "game" );
			PropertyStore.StoreCommon<string>( "Talk", "common" );
			PropertyStore.Save();
			PropertyStore.Load();
			Assert.Equal( 120, m_loaded.GetInt( "Score" ) );
			Assert.Equal( "common", m_loaded.GetString( "Talk" ) );
			// A missing int reads as 0, so DoesPropertyExist is what tells it apart from a stored
			// 0.
			Assert.Equal( 0, m_loaded.GetInt( "Missing" ) );
			Assert.False( m_loaded.DoesPropertyExist( "Missing" ) );

			m_commands.Run( "press Reset Player Data" );
			// A fresh Load is needed to raise the event again, so m_loaded holds the state after
			// the reset.
			PropertyStore.Load();
			Assert.False( m_loaded.DoesPropertyExist( "Score" ) );
			Assert.False( m_loaded.DoesPropertyExist( "Talk" ) );
		}
	}
}
