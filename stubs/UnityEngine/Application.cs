// Stand-in for the engine's Application: where the program keeps the player's files.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		/// <summary>The host sets this folder; by default a folder under the user's local data.</summary>
		public static string persistentDataPath = Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.LocalApplicationData ), "GamePlayer" );
	}
}
