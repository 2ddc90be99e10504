/*
 * Drives ClientDataVersionWatcher through ServerParam.updateListVersion, a static value the tests
 * set either directly or through a version reply from ServerStandIn. LoadRequiredData requests and
 * finished loads are counted by event handlers named after each event. The constructor empties the
 * data folder and zeroes the version; Dispose zeroes it again so the static value does not carry
 * into other tests.
 */
using System.IO;
using Belletra;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// ClientDataVersionWatcher follows the data version that the server's replies tell and reloads
	/// the required data through MenuLoadRequiredData when it rises.
	/// </summary>
	public class ClientDataVersionTests : System.IDisposable
	{
		private readonly Commands m_commands = new Commands( TextWriter.Null );
		private int m_reloads;
		private int m_loadsFinished;
		private bool m_lastLoadCompleted;

		public ClientDataVersionTests()
		{
			ServerStandIn.EmptyDataFolder( "GameDataVersionTests" );
			ServerParam.updateListVersion = 0;
			EventDispatch.RegisterInterest( "LoadRequiredData", this );
			EventDispatch.RegisterInterest( "OnFinishedLoadingRequiredData", this );
		}

		public void Dispose()
		{
			EventDispatch.UnregisterInterest( "LoadRequiredData", this );
			EventDispatch.UnregisterInterest( "OnFinishedLoadingRequiredData", this );
			EngineLoop.Clear();
			ServerParam.updateListVersion = 0;
		}

		private void Event_LoadRequiredData( MenuLoadRequiredData.emTarget target, bool isForce, bool isBackground )
		{
			++m_reloads;
		}

		/// <summary>
		/// Only the last completion flag is kept; count tells the tests how many loads finished.
		/// </summary>
		private void Event_OnFinishedLoadingRequiredData( bool isCompleted, MenuLoadRequiredData.emTarget target, int count, bool isForce, bool isBackground )
		{
			++m_loadsFinished;
			m_lastLoadCompleted = isCompleted;
		}

		[Fact]
		public void ARisenVersionInAServerReplyReloadsTheRequiredData()
		{
			using ( new ServerStandIn() )
			{
				// One scene holds the boot components, the server, the data loader and the
				// watcher; one frame starts them.
				SceneBuilder.Build( new[] { "Boot=BelletraComponents", "Server=ServerInterface", "Data=MenuLoadRequiredData,GuiTrigger", "Watcher=ClientDataVersionWatcher", "Global State=LanguageStrings" } );
				EngineLoop.RunFrame();
				// With every file version reset, the first version reply is a rise, so the
				// required data loads. The update list and the database both end at version 1.
				FileVersionManager.Instance.ResetAllVersion();
				m_commands.Run( "send Watcher BeginWatch" );
				m_commands.Run( "send Server Event_ServerGetVersionData" );
				ServerStandIn.RunUntil( () => m_loadsFinished > 0 );
				Assert.True( m_lastLoadCompleted );
				Assert.Equal( 1, FileVersionManager.Instance.GetInfo( Constants.FILE_UPDATE_LIST ).currentVersion );
				Assert.Equal( 1, FileVersionManager.Instance.GetInfo( Constants.FILE_DATABASE ).currentVersion );

				// A second reply with the same version is no rise, so the single reload counted
				// earlier stays the only one.
				m_commands.Run( "send Server Event_ServerGetVersionData" );
				m_commands.Run( "frames 10" );
				Assert.Equal( 1, m_reloads );
			}
		}

		[Fact]
		public void OnlyARiseOverTheVersionSeenWhileWatchingReloads()
		{
			SceneBuilder.Build( new[] { "Watcher=ClientDataVersionWatcher" } );
			ClientDataVersionWatcher watcher = SceneBuilder.FindPath( "Watcher" ).GetComponent<ClientDataVersionWatcher>();
			// Version 3, set before BeginWatch, becomes the baseline. The drop to 2 that follows
			// triggers no reload.
			ServerParam.updateListVersion = 3;
			EngineLoop.RunFrame();
			watcher.BeginWatch();
			EngineLoop.RunFrame();
			ServerParam.updateListVersion = 2;
			EngineLoop.RunFrame();
			Assert.Equal( 0, m_reloads );

			// 4 is a rise over 3, so one reload is asked for within two frames.
			ServerParam.updateListVersion = 4;
			EngineLoop.RunFrames( 2 );
			Assert.Equal( 1, m_reloads );

			// After EndWatch, a rise to 5 asks for nothing.
			watcher.EndWatch();
			ServerParam.updateListVersion = 5;
			EngineLoop.RunFrame();
			Assert.Equal( 1, m_reloads );
		}
	}
}
