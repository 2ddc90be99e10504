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
		internal static readonly string[] BootScene =
		{
			"TestBoot=TestBootRoot,TestBootState", "TestBoot/mTestMain=TestBoot_TestMain", "!TestBoot/mTestServer=TestBoot_TestServer",
			"!TestBoot/mTestTexture", "!TestBoot/mTestAssetBundle", "!TestBoot/mTestRsa", "!TestBoot/mTestPurchase"
		};

		private readonly Commands m_commands = new Commands( TextWriter.Null );
		private bool m_destroyedAnnounced;

		public TestBootTests()
		{
			Application.persistentDataPath = Path.Combine( Path.GetTempPath(), "GameTests" );
			SceneBuilder.Build( BootScene );
			EngineLoop.RunFrame();
		}

		public void Dispose()
		{
			EngineLoop.Clear();
		}

		private static string[] ActiveScreens()
		{
			return SceneBuilder.FindPath( "TestBoot" ).GetComponentsInChildren<TestBoot_TestBase>().Select( s => s.name ).ToArray();
		}

		private void Event_OnDestroiedTestBoot()
		{
			m_destroyedAnnounced = true;
		}

		[Fact]
		public void FlowEventSwitchesTheActiveScreen()
		{
			Assert.Equal( new[] { "mTestMain" }, ActiveScreens() );
			m_commands.Run( "press Test Rsa" );
			Assert.Equal( new[] { "mTestRsa" }, ActiveScreens() );
			m_commands.Run( "press Back" );
			m_commands.Run( "press Test Purchase" );
			Assert.Equal( new[] { "mTestPurchase" }, ActiveScreens() );
		}

		[Fact]
		public void GoGameDestroysTheBootAndAnnouncesIt()
		{
			EventDispatch.RegisterInterest( TestBootRoot.OnDestroiedEventName, this );
			m_commands.Run( "press Go Game" );
			EventDispatch.UnregisterInterest( TestBootRoot.OnDestroiedEventName, this );
			Assert.Null( SceneBuilder.FindPath( "TestBoot" ) );
			Assert.True( m_destroyedAnnounced );
		}

		[Fact]
		public void RsaScreenRoundTripsTheTypedText()
		{
			m_commands.Run( "press Test Rsa" );
			m_commands.Run( "type 0 round trip" );
			m_commands.Run( "press Encrypt" );
			string encrypted = GUIScreen.Controls[2];
			Assert.StartsWith( "field 1 \"", encrypted );
			Assert.True( encrypted.Length > 300 );
			m_commands.Run( "press Decrypt" );
			Assert.Contains( "label \"Decrypted : round trip\"", GUIScreen.Controls );
		}
	}
}
