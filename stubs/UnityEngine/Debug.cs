// Stand-in for the engine's Debug: the log goes to standard output.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log( object message )
		{
			Console.WriteLine( message );
		}

		public static void LogWarning( object message )
		{
			Console.WriteLine( "Warning: " + message );
		}

		public static void LogError( object message )
		{
			Console.WriteLine( "Error: " + message );
		}

		/// <summary>Draws a line in the editor's scene view; a built player, like this one, draws none.</summary>
		public static void DrawLine( Vector3 start, Vector3 end, Color color )
		{
		}

		/// <summary>Pauses the editor; a built player, like this one, goes on.</summary>
		public static void Break()
		{
		}

		public static void LogException( Exception exception )
		{
			Console.WriteLine( exception.GetType().Name + ": " + exception.Message + Environment.NewLine + exception.StackTrace );
		}
	}
}
