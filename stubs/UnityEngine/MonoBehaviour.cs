// Stand-in for the engine's MonoBehaviour: a script whose messages (Awake, Start, Update, OnGUI, ...)
// the frame loop calls, with coroutines.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine( IEnumerator routine )
		{
			return EngineLoop.StartCoroutine( this, routine );
		}

		/// <summary>Starts the coroutine method of that name, so that StopCoroutine can stop it by name.</summary>
		public Coroutine StartCoroutine( string methodName )
		{
			return EngineLoop.StartCoroutine( this, methodName );
		}

		public Coroutine StartCoroutine( string methodName, object value )
		{
			return EngineLoop.StartCoroutine( this, methodName, value );
		}

		/// <summary>Stops the coroutines of this script started by that method name.</summary>
		public void StopCoroutine( string methodName )
		{
			EngineLoop.StopCoroutines( this, methodName );
		}

		public static void print( object message )
		{
			Debug.Log( message );
		}
	}
}
