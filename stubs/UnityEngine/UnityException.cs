// Stand-in for the engine's UnityException: an error the engine or a script raises.
using System;

namespace UnityEngine
{
	public class UnityException : Exception
	{
		public UnityException( string message ) : base( message )
		{
		}
	}
}
