// Stand-in for the engine's Application: where the program keeps the player's files, the platform it
// runs on, and the level it shows. Opening a web page and quitting are written to standard output;
// quitting also has the host end.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		/// <summary>The host sets this folder; by default a folder under the user's local data.</summary>
		public static string persistentDataPath = Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.LocalApplicationData ), "GamePlayer" );

		/// <summary>A standalone player on the system it runs on: Windows, else Linux.</summary>
		public static RuntimePlatform platform
		{
			get { return Environment.OSVersion.Platform == PlatformID.Win32NT ? RuntimePlatform.WindowsPlayer : RuntimePlatform.LinuxPlayer; }
		}

		/// <summary>The number of the level shown, 0 for the one the host built first.</summary>
		public static int loadedLevel { get; internal set; }

		/// <summary>Leaves the scene at the end of the frame and has the host build the level again.</summary>
		public static void LoadLevel( int index )
		{
			EngineLoop.LoadLevel( index );
		}

		public static void OpenURL( string url )
		{
			Console.WriteLine( "OpenURL: " + url );
		}

		public static void Quit()
		{
			Console.WriteLine( "Quit" );
			EngineLoop.QuitRequested = true;
		}
	}
}
