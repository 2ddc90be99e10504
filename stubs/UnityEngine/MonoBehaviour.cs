// Stand-in for the engine's MonoBehaviour: a script whose messages (Awake, Start, Update, OnGUI, ...)
// the frame loop calls, with coroutines.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public bool useGUILayout = true;

		public Coroutine StartCoroutine( IEnumerator routine )
		{
			return EngineLoop.StartCoroutine( this, routine );
		}

		public void StopCoroutine( Coroutine routine )
		{
			EngineLoop.StopCoroutines( this, routine );
		}

		public void StopCoroutine( IEnumerator routine )
		{
			EngineLoop.StopCoroutines( this, routine );
		}

		public void StopAllCoroutines()
		{
			EngineLoop.StopCoroutines( this, null );
		}

		public static void print( object message )
		{
			Debug.Log( message );
		}
	}
}
