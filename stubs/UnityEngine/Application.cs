// Stand-in for the engine's Application: where the program keeps the player's files, and the platform
// it runs on.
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
	}
}
