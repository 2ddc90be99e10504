using System;
using System.IO;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The game server test panel with ServerInterface in the scene, against the stand-in.
	/// </summary>
	public class GameServerTestPanelTests : IDisposable
	{
		private readonly ServerStandIn m_server = new ServerStandIn();
		private readonly StringWriter m_log = new StringWriter();
		private readonly TextWriter m_console = Console.Out;

		public GameServerTestPanelTests()
		{
			Console.SetOut( m_log );
			SceneBuilder.Build( new[] { "Server=ServerInterface,GameServerTest" } );
			EngineLoop.RunFrame();
		}

		public void Dispose()
		{
			Console.SetOut( m_console );
			EngineLoop.Clear();
			m_server.Dispose();
		}

		[Fact]
		public void LoginWithAnEmptyIdFailsAndResumesTimeAndPlayerStateIsDumped()
		{
			Commands commands = new Commands( TextWriter.Null );
			commands.Run( "press Login" );
			ServerStandIn.RunUntil( () => m_log.ToString().Contains( "Login failed" ) );
			Assert.Contains( "Login failed with status MissingParameter", m_log.ToString() );
			Assert.Equal( 1f, Time.timeScale );

			commands.Run( "press Retrieve Player State" );
			ServerStandIn.RunUntil( () => m_log.ToString().Contains( "PlayerState:" ) );
			Assert.Contains( "PlayerState: energy 5/5", m_log.ToString() );
			Assert.Equal( 52340L, ServerInterface.PlayerState.m_totalDistance );
		}
	}
}
