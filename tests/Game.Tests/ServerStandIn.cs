using System;
using System.IO;
using UnityEngine;

namespace Game.Tests
{
	/// <summary>
	/// The game server stand-in hosted in the test process, on the address the game's setting names,
	/// answering from its own data folder or from the one given.
	/// </summary>
	internal sealed class ServerStandIn : IDisposable
	{
		private readonly GameServer.GameServer m_server;

		public ServerStandIn( string dataPath = null )
		{
			string folder = AppDomain.CurrentDomain.BaseDirectory;
			m_server = new GameServer.GameServer( Path.Combine( folder, "servers.txt" ), dataPath ?? Path.Combine( folder, "data" ) );
			m_server.Start();
		}

		public void Dispose()
		{
			m_server.Stop();
		}

		/// <summary>Keeps the player's data in an empty folder of that name, so that no data file is current.</summary>
		public static void EmptyDataFolder( string name )
		{
			Application.persistentDataPath = Path.Combine( Path.GetTempPath(), name );
			if ( Directory.Exists( Application.persistentDataPath ) )
			{
				Directory.Delete( Application.persistentDataPath, true );
			}
		}

		/// <summary>Runs frames until the condition holds, for at most ten seconds of requests.</summary>
		public static void RunUntil( Func<bool> done )
		{
			for ( int frame = 0; frame < 300 && !done(); ++frame )
			{
				EngineLoop.RunFrame();
			}
		}
	}
}
