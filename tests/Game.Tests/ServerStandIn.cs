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

		/// <summary>A copy of the stand-in's data folder in a temporary folder of that name, for a test to change.</summary>
		public static string CopyData( string name )
		{
			string data = Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "data" );
			string copy = Path.Combine( Path.GetTempPath(), name );
			if ( Directory.Exists( copy ) )
			{
				Directory.Delete( copy, true );
			}
			foreach ( string file in Directory.GetFiles( data, "*", SearchOption.AllDirectories ) )
			{
				string target = Path.Combine( copy, file.Substring( data.Length + 1 ) );
				Directory.CreateDirectory( Path.GetDirectoryName( target ) );
				File.Copy( file, target );
			}
			return copy;
		}

		/// <summary>Keeps the player's data in an empty folder of that name, holding the common string table the login downloads.</summary>
		public static void DataFolderWithStrings( string name )
		{
			EmptyDataFolder( name );
			Directory.CreateDirectory( Application.persistentDataPath );
			File.Copy( Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "data/file/Common/Message/english/message_common_00000001.bytes" ),
				Path.Combine( Application.persistentDataPath, "message_common.bytes" ) );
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
