// Stand-in for the engine's GameObject: components, active flags, layer and tag, messages and look-up
// by name or tag.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Holds an object's components in the order they were added, Transform first, and walks the
	/// Transform tree for active flags, component look-ups and name searches; component look-ups
	/// skip destroyed components.
	/// </summary>
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_activeSelf = true;
		private readonly Transform m_transform;

		/// <summary>The layer, 0 to 31, that linecasts and cameras pick objects by.</summary>
		public int layer;

		public string tag = "Untagged";

		public GameObject( string name, params Type[] components )
		{
			this.name = name;
			m_transform = (Transform)AddComponent( typeof( Transform ) );
			EngineLoop.AddRoot( this );
			foreach ( Type type in components )
			{
				AddComponent( type );
			}
		}

		public Transform transform
		{
			get { return m_transform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		/// <summary>The engine's old shortcut to the object's Animation, or null.</summary>
		public Animation animation
		{
			get { return GetComponent<Animation>(); }
		}

		public bool activeSelf
		{
			get { return m_activeSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				Transform parent = m_transform.parent;
				return m_activeSelf && !m_destroyed && ( parent == null || parent.gameObject.activeInHierarchy );
			}
		}

		public void SetActive( bool value )
		{
			EngineLoop.SetActive( this, value );
		}

		/// <summary>The engine's old name for the object's own active flag.</summary>
		public bool active
		{
			get { return m_activeSelf; }
			set { SetActive( value ); }
		}

		/// <summary>The engine's old call that sets the flag of the object and of all below it.</summary>
		public void SetActiveRecursively( bool state )
		{
			foreach ( Transform child in m_transform )
			{
				child.gameObject.SetActiveRecursively( state );
			}
			SetActive( state );
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent( typeof( T ) );
		}

		public Component AddComponent( Type type )
		{
			// Only the first type of each RequireComponent is added here, unlike Unity, which adds
			// every type the attribute names.
			foreach ( RequireComponent require in type.GetCustomAttributes( typeof( RequireComponent ), true ) )
			{
				if ( GetComponent( require.m_Type0 ) == null )
				{
					AddComponent( require.m_Type0 );
				}
			}
			GameObject previous = Component.s_constructingFor;
			Component.s_constructingFor = this;
			Component component;
			try
			{
				component = (Component)Activator.CreateInstance( type, true );
			}
			finally
			{
				Component.s_constructingFor = previous;
			}
			m_components.Add( component );
			EngineLoop.OnComponentAdded( component );
			return component;
		}

		public T GetComponent<T>() where T : class
		{
			return GetComponent( typeof( T ) ) as T;
		}

		public Component GetComponent( Type type )
		{
			foreach ( Component component in m_components )
			{
				if ( !component.m_destroyed && type.IsInstanceOfType( component ) )
				{
					return component;
				}
			}
			return null;
		}

		public T[] GetComponents<T>() where T : class
		{
			List<T> found = new List<T>();
			foreach ( Component component in m_components )
			{
				if ( !component.m_destroyed && component is T )
				{
					found.Add( component as T );
				}
			}
			return found.ToArray();
		}

		public T GetComponentInChildren<T>() where T : class
		{
			T[] found = GetComponentsInChildren<T>( false );
			return found.Length > 0 ? found[0] : null;
		}

		public T[] GetComponentsInChildren<T>( bool includeInactive = false ) where T : class
		{
			List<T> found = new List<T>();
			CollectInChildren( this, includeInactive, found );
			return found.ToArray();
		}

		private static void CollectInChildren<T>( GameObject obj, bool includeInactive, List<T> found ) where T : class
		{
			if ( !includeInactive && !obj.activeInHierarchy )
			{
				return;
			}
			found.AddRange( obj.GetComponents<T>() );
			foreach ( Transform child in obj.transform )
			{
				CollectInChildren( child.gameObject, includeInactive, found );
			}
		}

		public void SendMessage( string methodName )
		{
			SendMessage( methodName, null, SendMessageOptions.RequireReceiver );
		}

		public void SendMessage( string methodName, object value )
		{
			SendMessage( methodName, value, SendMessageOptions.RequireReceiver );
		}

		public void SendMessage( string methodName, SendMessageOptions options )
		{
			SendMessage( methodName, null, options );
		}

		public void SendMessage( string methodName, object value, SendMessageOptions options )
		{
			bool received = false;
			foreach ( Component component in m_components.ToArray() )
			{
				received |= component is MonoBehaviour && EngineLoop.Call( (MonoBehaviour)component, methodName, value );
			}
			if ( !received && options == SendMessageOptions.RequireReceiver )
			{
				Debug.LogError( "SendMessage " + methodName + " has no receiver!" );
			}
		}

		/// <summary>
		/// An active object by name, or by a path of names from a root object.
		/// </summary>
		public static GameObject Find( string name )
		{
			foreach ( GameObject root in EngineLoop.Roots )
			{
				GameObject found = FindIn( root, name );
				if ( found != null )
				{
					return found;
				}
			}
			return null;
		}

		/// <summary>An active object with the tag, or null.</summary>
		public static GameObject FindGameObjectWithTag( string tag )
		{
			// A tag that is not defined gives null in this stub, unlike Unity, which throws.
			foreach ( GameObject obj in EngineLoop.ActiveObjects() )
			{
				if ( obj.tag == tag )
				{
					return obj;
				}
			}
			return null;
		}

		private static GameObject FindIn( GameObject obj, string name )
		{
			if ( !obj.activeInHierarchy )
			{
				return null;
			}
			if ( obj.name == name )
			{
				return obj;
			}
			if ( name.StartsWith( obj.name + "/" ) )
			{
				Transform child = obj.transform.Find( name.Substring( obj.name.Length + 1 ) );
				if ( child != null && child.gameObject.activeInHierarchy )
				{
					return child.gameObject;
				}
			}
			foreach ( Transform child in obj.transform )
			{
				GameObject found = FindIn( child.gameObject, name );
				if ( found != null )
				{
					return found;
				}
			}
			return null;
		}
	}
}
