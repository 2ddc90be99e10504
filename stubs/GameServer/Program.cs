// Starts the game server stand-in (see GameServer.cs) and serves until the process is stopped.
using System;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static void Main( string[] args )
		{
			GameServer server = GameServer.Beside();
			server.Start();
			Console.WriteLine( "GameServer: serving; stop with Ctrl-C" );
			Thread.Sleep( Timeout.Infinite );
		}
	}
}
