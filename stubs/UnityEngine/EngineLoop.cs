// Part of the engine stand-in, with no counterpart in the engine's API: the scene's objects and the
// frame loop in the engine's order (Start, Update, coroutines, LateUpdate, OnGUI, then destruction
// at the end of the frame), driven by the host (stubs/Player) and by tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		private const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		private static readonly List<GameObject> s_roots = new List<GameObject>();
		private static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		private static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		private static readonly List<Object> s_destroyQueue = new List<Object>();
		private static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
		private static bool s_loading;
		private static int s_levelToLoad = -1;

		/// <summary>
		/// The host's part in Application.LoadLevel: called with the level's number once the frame
		/// has ended and every object of the old level is gone, to build the level again.
		/// </summary>
		public static Action<int> LevelLoader;

		/// <summary>Set by Application.Quit: the host ends after the command it was asked in.</summary>
		public static bool QuitRequested { get; internal set; }

		/// <summary>Seconds of game time one frame takes.</summary>
		private const float FrameSeconds = 1f / 30f;

		/// <summary>How long a frame waits at most for the requests in flight.</summary>
		private const int RequestWaitMilliseconds = 1000;

		public static IList<GameObject> Roots
		{
			get { return s_roots.AsReadOnly(); }
		}

		/// <summary>
		/// Objects made between BeginLoad and EndLoad wake as a scene does: after all of them exist and
		/// their fields are filled.
		/// </summary>
		public static void BeginLoad()
		{
			s_loading = true;
		}

		public static void EndLoad()
		{
			s_loading = false;
			foreach ( GameObject root in s_roots.ToArray() )
			{
				Wake( root );
			}
		}

		/// <summary>Destroys every object at once, as quitting or leaving a scene does.</summary>
		public static void Clear()
		{
			foreach ( GameObject root in s_roots.ToArray() )
			{
				DestroyNow( root );
			}
			s_coroutines.Clear();
			s_destroyQueue.Clear();
			QuitRequested = false;
		}

		public static void RunFrames( int count )
		{
			for ( int i = 0; i < count; ++i )
			{
				RunFrame();
			}
		}

		public static void RunFrame()
		{
			// Requests in flight get real time to finish before the frame, up to a second, so that a
			// busy machine shows what a quiet one does: a request on this machine ends in its frame.
			for ( int waited = 0; WWW.AnyInFlight && waited < RequestWaitMilliseconds; waited += 2 )
			{
				System.Threading.Thread.Sleep( 2 );
			}
			Time.Advance( FrameSeconds );
			for ( bool started = true; started; )
			{
				started = false;
				foreach ( MonoBehaviour behaviour in s_behaviours.ToArray() )
				{
					if ( !behaviour.m_started && IsRunning( behaviour ) )
					{
						behaviour.m_started = true;
						started = true;
						Call( behaviour, "Start" );
					}
				}
			}
			CallAll( "Update" );
			ResumeCoroutines();
			CallAll( "LateUpdate" );
			GUIScreen.BeginPass();
			CallAll( "OnGUI" );
			GUIScreen.EndPass();
			foreach ( Object obj in s_destroyQueue.ToArray() )
			{
				DestroyNow( obj );
			}
			s_destroyQueue.Clear();
			if ( s_levelToLoad >= 0 )
			{
				int level = s_levelToLoad;
				s_levelToLoad = -1;
				Clear();
				Application.loadedLevel = level;
				if ( LevelLoader != null )
				{
					LevelLoader( level );
				}
			}
			Input.EndFrame();
		}

		/// <summary>Leaves the scene at the end of the frame for the level of that number.</summary>
		internal static void LoadLevel( int level )
		{
			s_levelToLoad = level;
		}

		/// <summary>The objects active in the scene, each parent before its children.</summary>
		internal static IEnumerable<GameObject> ActiveObjects()
		{
			Stack<Transform> pending = new Stack<Transform>();
			foreach ( GameObject root in s_roots.ToArray() )
			{
				pending.Push( root.transform );
				while ( pending.Count > 0 )
				{
					Transform current = pending.Pop();
					if ( !current.gameObject.activeInHierarchy )
					{
						continue;
					}
					yield return current.gameObject;
					for ( int i = current.childCount - 1; i >= 0; --i )
					{
						pending.Push( current.GetChild( i ) );
					}
				}
			}
		}

		private static bool IsRunning( MonoBehaviour behaviour )
		{
			return !behaviour.m_destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
		}

		private static void CallAll( string message )
		{
			foreach ( MonoBehaviour behaviour in s_behaviours.ToArray() )
			{
				if ( behaviour.m_started && IsRunning( behaviour ) )
				{
					Call( behaviour, message );
				}
			}
		}

		internal static void AddRoot( GameObject obj )
		{
			s_roots.Add( obj );
		}

		internal static void RemoveRoot( GameObject obj )
		{
			s_roots.Remove( obj );
		}

		internal static void OnComponentAdded( Component component )
		{
			MonoBehaviour behaviour = component as MonoBehaviour;
			if ( behaviour == null )
			{
				return;
			}
			s_behaviours.Add( behaviour );
			if ( !s_loading && component.gameObject.activeInHierarchy )
			{
				Awaken( behaviour );
			}
		}

		private static void Awaken( MonoBehaviour behaviour )
		{
			if ( !behaviour.m_awoken )
			{
				behaviour.m_awoken = true;
				Call( behaviour, "Awake" );
			}
			if ( behaviour.enabled && !behaviour.m_destroyed )
			{
				Call( behaviour, "OnEnable" );
			}
		}

		private static void Wake( GameObject obj )
		{
			if ( !obj.activeInHierarchy )
			{
				return;
			}
			foreach ( Component component in obj.m_components.ToArray() )
			{
				if ( component is MonoBehaviour && !component.m_destroyed )
				{
					Awaken( (MonoBehaviour)component );
				}
			}
			foreach ( Transform child in obj.transform )
			{
				Wake( child.gameObject );
			}
		}

		private static void Sleep( GameObject obj )
		{
			foreach ( Transform child in obj.transform )
			{
				if ( child.gameObject.m_activeSelf )
				{
					Sleep( child.gameObject );
				}
			}
			foreach ( Component component in obj.m_components.ToArray() )
			{
				MonoBehaviour behaviour = component as MonoBehaviour;
				if ( behaviour != null && behaviour.enabled && behaviour.m_awoken )
				{
					Call( behaviour, "OnDisable" );
				}
			}
			s_coroutines.RemoveAll( c => c.m_owner.gameObject == obj );
		}

		internal static void SetActive( GameObject obj, bool value )
		{
			if ( obj.m_activeSelf == value )
			{
				return;
			}
			bool wasActive = obj.activeInHierarchy;
			obj.m_activeSelf = value;
			OnHierarchyActiveChanged( obj, wasActive );
		}

		internal static void OnHierarchyActiveChanged( GameObject obj, bool wasActive )
		{
			if ( s_loading || wasActive == obj.activeInHierarchy )
			{
				return;
			}
			if ( wasActive )
			{
				Sleep( obj );
			}
			else
			{
				Wake( obj );
			}
		}

		internal static void OnEnabledChanged( Behaviour behaviour )
		{
			MonoBehaviour script = behaviour as MonoBehaviour;
			if ( script == null || s_loading || !script.m_awoken || !script.gameObject.activeInHierarchy )
			{
				return;
			}
			Call( script, script.enabled ? "OnEnable" : "OnDisable" );
		}

		internal static void DestroyAtEndOfFrame( Object obj )
		{
			if ( !ReferenceEquals( obj, null ) && !s_destroyQueue.Contains( obj ) )
			{
				s_destroyQueue.Add( obj );
			}
		}

		internal static void DestroyNow( Object obj )
		{
			if ( ReferenceEquals( obj, null ) || obj.m_destroyed )
			{
				return;
			}
			GameObject gameObject = obj as GameObject;
			if ( gameObject == null )
			{
				// An asset (a texture, a bundle's asset) is only marked destroyed.
				if ( obj is Component )
				{
					DestroyComponent( (Component)obj, true );
				}
				obj.m_destroyed = true;
				return;
			}
			if ( gameObject.activeInHierarchy )
			{
				Sleep( gameObject );
			}
			DestroyTree( gameObject );
			Transform parent = gameObject.transform.parent;
			if ( parent != null )
			{
				gameObject.transform.SetParent( null );
			}
			s_roots.Remove( gameObject );
		}

		private static void DestroyTree( GameObject obj )
		{
			foreach ( Transform child in obj.transform )
			{
				DestroyTree( child.gameObject );
			}
			foreach ( Component component in obj.m_components.ToArray() )
			{
				DestroyComponent( component, false );
			}
			obj.m_destroyed = true;
		}

		private static void DestroyComponent( Component component, bool disable )
		{
			MonoBehaviour behaviour = component as MonoBehaviour;
			if ( behaviour != null )
			{
				if ( disable && behaviour.enabled && behaviour.m_awoken && behaviour.gameObject.activeInHierarchy )
				{
					Call( behaviour, "OnDisable" );
				}
				if ( behaviour.m_awoken )
				{
					Call( behaviour, "OnDestroy" );
				}
				s_behaviours.Remove( behaviour );
				s_coroutines.RemoveAll( c => c.m_owner == behaviour );
			}
			component.m_destroyed = true;
			component.gameObject.m_components.Remove( component );
		}

		/// <summary>
		/// Calls a message method of any access on the script, as the engine does; what it throws is
		/// logged and the frame goes on. A method that returns IEnumerator runs as a coroutine.
		/// </summary>
		internal static bool Call( MonoBehaviour behaviour, string message, params object[] args )
		{
			MethodInfo method = FindMethod( behaviour.GetType(), message, args.Length );
			if ( method == null )
			{
				return false;
			}
			try
			{
				object result = method.Invoke( behaviour, method.GetParameters().Length == 0 ? null : args );
				if ( result is IEnumerator )
				{
					StartCoroutine( behaviour, (IEnumerator)result );
				}
			}
			catch ( TargetInvocationException e )
			{
				Debug.LogException( e.InnerException );
			}
			return true;
		}

		/// <summary>
		/// The method of that name with no parameters or with argCount of them, searched from the
		/// script's own class up.
		/// </summary>
		private static MethodInfo FindMethod( Type type, string name, int argCount )
		{
			string key = type.FullName + ":" + name + ":" + argCount;
			MethodInfo found;
			if ( !s_methods.TryGetValue( key, out found ) )
			{
				for ( Type t = type; t != null && found == null; t = t.BaseType )
				{
					foreach ( MethodInfo method in t.GetMethods( AnyInstance ) )
					{
						int count = method.GetParameters().Length;
						if ( method.Name == name && ( count == argCount || count == 0 ) )
						{
							found = method;
							break;
						}
					}
				}
				s_methods[key] = found;
			}
			return found;
		}

		internal static Coroutine StartCoroutine( MonoBehaviour owner, IEnumerator routine, string methodName = null )
		{
			Coroutine coroutine = new Coroutine( owner, routine );
			coroutine.m_methodName = methodName;
			Step( coroutine );
			if ( !coroutine.m_done )
			{
				s_coroutines.Add( coroutine );
			}
			return coroutine;
		}

		/// <summary>Starts the script's coroutine method of that name, which StopCoroutine can then stop by name.</summary>
		internal static Coroutine StartCoroutine( MonoBehaviour owner, string methodName, params object[] args )
		{
			MethodInfo method = FindMethod( owner.GetType(), methodName, args.Length );
			if ( method == null || !typeof( IEnumerator ).IsAssignableFrom( method.ReturnType ) )
			{
				Debug.LogError( "Coroutine '" + methodName + "' couldn't be started!" );
				return null;
			}
			IEnumerator routine = (IEnumerator)method.Invoke( owner, method.GetParameters().Length == 0 ? null : args );
			return StartCoroutine( owner, routine, methodName );
		}

		internal static void StopCoroutines( MonoBehaviour owner, string methodName )
		{
			foreach ( Coroutine coroutine in s_coroutines.ToArray() )
			{
				if ( coroutine.m_owner == owner && ( methodName == null || methodName == coroutine.m_methodName ) )
				{
					coroutine.m_done = true;
					s_coroutines.Remove( coroutine );
				}
			}
		}

		private static void ResumeCoroutines()
		{
			foreach ( Coroutine coroutine in s_coroutines.ToArray() )
			{
				YieldInstruction wait = coroutine.m_waitFor as YieldInstruction;
				if ( coroutine.m_done || coroutine.m_lastStepFrame == Time.frameCount || ( wait != null && wait.keepWaiting ) )
				{
					continue;
				}
				Step( coroutine );
				if ( coroutine.m_done )
				{
					s_coroutines.Remove( coroutine );
				}
			}
		}

		private static void Step( Coroutine coroutine )
		{
			coroutine.m_lastStepFrame = Time.frameCount;
			bool more;
			try
			{
				more = coroutine.m_routine.MoveNext();
			}
			catch ( Exception e )
			{
				Debug.LogException( e );
				more = false;
			}
			if ( !more )
			{
				coroutine.m_done = true;
				return;
			}
			object current = coroutine.m_routine.Current;
			if ( current is IEnumerator )
			{
				current = StartCoroutine( coroutine.m_owner, (IEnumerator)current );
			}
			coroutine.m_waitFor = current;
		}
	}
}
