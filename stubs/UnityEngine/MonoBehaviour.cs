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

		public static void print( object message )
		{
			Debug.Log( message );
		}
	}
}
