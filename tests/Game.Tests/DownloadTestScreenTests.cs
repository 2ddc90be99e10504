/*
 * Drives the test boot's texture and asset bundle screens and the DLCInstall pre-install through
 * Commands against a ServerStandIn, in a scene built from BootScene. Each test presses on-screen
 * buttons and types into fields by index, then waits with RunUntil until the loaded object or
 * texture appears. The pre-install test captures console output and reads the order of GET
 * requests from it.
 */
using System;
using System.IO;
using System.Linq;
using Belletra;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The test boot's texture and asset bundle screens and the pre-install, with the platform's
	/// services, against the file server stand-in hosted in this process.
	/// </summary>
	public class DownloadTestScreenTests : IDisposable
	{
		/// <summary>
		/// The Platform object carries BelletraComponents, ServerInterface and
		/// CommunicationErrorWatcher together, and LanguageStrings and a camera sit beside the test
		/// boot objects.
		/// </summary>
		private static readonly string[] BootScene =
		{
			"TestBoot=TestBootRoot,TestBootState", "TestBoot/mTestMain=TestBoot_TestMain", "!TestBoot/mTestServer=TestBoot_TestServer",
			"!TestBoot/mTestTexture=TestBoot_TestTexture", "!TestBoot/mTestAssetBundle=TestBoot_TestAssetBundle", "!TestBoot/mTestRsa",
			"!TestBoot/mTestPurchase", "Platform=BelletraComponents,ServerInterface,CommunicationErrorWatcher", "!Platform/m_dialogProperties",
			"Global State=LanguageStrings", "Main Camera=Camera"
		};

		private readonly ServerStandIn m_server = new ServerStandIn();
		private readonly Commands m_commands = new Commands( TextWriter.Null );

		public DownloadTestScreenTests()
		{
			ServerStandIn.EmptyDataFolder( "GameTests-downloads" );
			SceneBuilder.Build( BootScene );
			// One frame lets the scene's components start before any button is pressed.
			EngineLoop.RunFrame();
		}

		public void Dispose()
		{
			EngineLoop.Clear();
			m_server.Dispose();
			// What the error watcher leaves behind when a scene goes while it shows an error.
			GuiTrigger.ButtonBlockOff( GuiTrigger.eButtonBlockMode.Error );
			// Time scale goes back to 1 for the next test.
			TimeScaler.SystemScale = 1.0f;
		}

		private static void RunUntil( Func<bool> done )
		{
			// done() is asserted after the wait, so a wait that ends without the condition fails
			// here.
			ServerStandIn.RunUntil( done );
			Assert.True( done() );
		}

		[Fact]
		public void TextureScreenShowsTheDownloadAtHalfSizeAndGoesBack()
		{
			m_commands.Run( "press Test Texture" );
			UITexture texture = SceneBuilder.FindPath( "TestBoot/mTestTexture/mUITexture" ).GetComponent<UITexture>();
			// Types 400000 into field 0.
			m_commands.Run( "type 0 400000" );
			m_commands.Run( "press Load" );
			RunUntil( () => texture.gameObject.activeSelf );
			Assert.Equal( 128, texture.mainTexture.width );
			// Half of a 128-wide texture is 64 across, and 48 is likewise half of its height.
			Assert.Equal( new Vector3( 64f, 48f, 0f ), texture.transform.localScale );
			// The path label must begin with an http URL and end with the Common/Texture/chao path
			// of the typed number.
			Assert.Contains( GUIScreen.Controls, control => control.StartsWith( "label \"Path:http" ) && control.EndsWith( "/Common/Texture/chao/400000\"" ) );

			// A field with no number in it loads nothing and keeps the controls.
			m_commands.Run( "type 0 chao" );
			m_commands.Run( "press Load" );
			EngineLoop.RunFrames( 3 );
			Assert.Contains( "button \"Load\"", GUIScreen.Controls );

			m_commands.Run( "press Back" );
			EngineLoop.RunFrames( 2 );
			Assert.True( SceneBuilder.FindPath( "TestBoot/mTestMain" ).activeSelf );
			Assert.False( SceneBuilder.FindPath( "TestBoot/mTestTexture" ).activeSelf );
		}

		[Fact]
		public void AssetBundleScreenInstantiatesTheBundlesObjectsAndKeepsTheTexture()
		{
			m_commands.Run( "press Test AssetBundle" );
			m_commands.Run( "type 0 Eggman_1" );
			m_commands.Run( "press Load Chara" );
			RunUntil( () => SceneBuilder.FindPath( "Eggman_1(Clone)" ) != null );
			Assert.NotNull( SceneBuilder.FindPath( "Eggman_1(Clone)/Head" ) );
			// The figure stands 2.5 high: the camera backs off five times that, at half its height.
			Vector3 camera = SceneBuilder.FindPath( "Main Camera" ).transform.position;
			Assert.True( ( camera - new Vector3( 0f, 1.25f, -12.5f ) ).magnitude < 0.001f );

			m_commands.Run( "type 0 /Track/SeasideHill/Grass" );
			m_commands.Run( "type 1 ssh_grass_slope" );
			m_commands.Run( "press Load Stage" );
			RunUntil( () => SceneBuilder.FindPath( "ssh_grass_slope(Clone)" ) != null );
			// Loading a stage object removes the character clone loaded before it.
			Assert.True( SceneBuilder.FindPath( "Eggman_1(Clone)" ) == null );

			// The screen's own texture, a child made for its empty field.
			UITexture texture = SceneBuilder.FindPath( "TestBoot/mTestAssetBundle/mUITexture" ).GetComponent<UITexture>();
			m_commands.Run( "type 0 ssh_grass_01_d" );
			m_commands.Run( "press Load Tex" );
			RunUntil( () => texture.gameObject.activeSelf );
			EngineLoop.RunFrames( 2 );
			Assert.True( texture.mainTexture != null );
			// The texture appears at 128 by 64.
			Assert.Equal( new Vector3( 128f, 64f, 0f ), texture.transform.localScale );
			m_commands.Run( "press Clear" );
			EngineLoop.RunFrames( 3 );
			Assert.False( texture.gameObject.activeSelf );
			// Clear hides the texture and also unloads its bundle from DLCManager.
			Assert.False( DLCManager.Instance.IsLoaded( "AssetBundle/Resource/Texture/ssh_grass_01_d" ) );
		}

		[Fact]
		public void PreInstallFetchesItsEntriesOneAfterAnother()
		{
			TextWriter console = Console.Out;
			StringWriter log = new StringWriter();
			// The log is wrapped with TextWriter.Synchronized so writes from more than one thread
			// are serialized. The finally block restores the console even when the wait fails.
			Console.SetOut( TextWriter.Synchronized( log ) );
			try
			{
				SceneBuilder.Build( new[] { "Install=DLCInstall" } );
				EngineLoop.RunFrame();
				m_commands.Run( "send Install Execute" );
				// Waits until Eggman_3 has been logged and is no longer held as loaded.
				RunUntil( () => log.ToString().Contains( "Eggman_3" ) && !DLCManager.Instance.IsLoaded( "AssetBundle/Resource/Character/Eggman_3" ) );
			}
			finally
			{
				Console.SetOut( console );
			}
			// Keeps only the GET lines and reduces each to its file name without extension. For
			// example, a GET for a path ending in Grass gives "Grass".
			string[] fetched = log.ToString().Split( '\n' ).Where( line => line.StartsWith( "GameServer: GET" ) )
				.Select( line => Path.GetFileNameWithoutExtension( line.Trim() ) ).ToArray();
			// The expected order is the three stages twice, then the six textures, then Eggman_0
			// to Eggman_3.
			Assert.Equal( new[] { "Grass", "Temple", "Beach", "Grass", "Temple", "Beach", "ssh_grass_01_d", "ssh_temple_01_d",
				"ssh_beach_01_d_01", "ssh_beach_01_d_02", "ssh_beach_01_d_03", "ssh_beach_01_d_04", "Eggman_0", "Eggman_1", "Eggman_2",
				"Eggman_3" }, fetched );
		}
	}
}
