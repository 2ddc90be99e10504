// The host stand-in (stubs/Player): does the engine host's part and no more. It builds the scene
// named on the command line (see SceneBuilder), runs a first frame, then reads typed commands from
// standard input (see Commands) until quit or the end of input.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Player
{
	public static class Program
	{
		public static int Main( string[] args )
		{
			List<string> objects = new List<string>();
			Application.persistentDataPath = Path.GetFullPath( "player-data" );
			for ( int i = 0; i < args.Length; ++i )
			{
				if ( args[i] == "--data" && i + 1 < args.Length )
				{
					Application.persistentDataPath = Path.GetFullPath( args[++i] );
				}
				else if ( args[i].StartsWith( "@" ) )
				{
					objects.AddRange( SceneBuilder.ReadSceneFile( args[i].Substring( 1 ) ) );
				}
				else
				{
					objects.Add( args[i] );
				}
			}
			if ( objects.Count == 0 )
			{
				Console.WriteLine( "usage: Player [--data folder] [@scene file] [!]path[=Component,...] ...  (see README.md)" );
				return 2;
			}
			SceneBuilder.Build( objects );
			EngineLoop.RunFrame();
			Commands commands = new Commands( Console.Out );
			string line;
			while ( ( line = Console.ReadLine() ) != null )
			{
				if ( Console.IsInputRedirected )
				{
					Console.WriteLine( "> " + line );
				}
				if ( !commands.Run( line ) )
				{
					break;
				}
			}
			EngineLoop.Clear();
			return 0;
		}
	}
}
