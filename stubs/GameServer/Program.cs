// Starts the game server stand-in (see GameServer.cs) and serves until the process is stopped. An
// argument names a data folder to answer from instead of the one beside the program.
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static void Main( string[] args )
		{
			GameServer server = args.Length > 0 ? new GameServer( Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "servers.txt" ), args[0] ) : GameServer.Beside();
			server.Start();
			Console.WriteLine( "GameServer: serving; stop with Ctrl-C" );
			Thread.Sleep( Timeout.Infinite );
		}
	}
}
