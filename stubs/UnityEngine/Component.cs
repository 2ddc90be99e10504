// Stand-in for the engine's Component: a part of one GameObject.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		[ThreadStatic]
		internal static GameObject s_constructingFor;

		private readonly GameObject m_gameObject;
		internal bool m_awoken;
		internal bool m_started;

		public Component()
		{
			m_gameObject = s_constructingFor;
		}

		public GameObject gameObject
		{
			get { return m_gameObject; }
		}

		public Transform transform
		{
			get { return m_gameObject.transform; }
		}

		/// <summary>The engine's old name for the object's own active flag.</summary>
		public bool active
		{
			get { return m_gameObject.activeSelf; }
			set { m_gameObject.SetActive( value ); }
		}

		public override string name
		{
			get { return m_gameObject.name; }
			set { m_gameObject.name = value; }
		}

		/// <summary>The tag of the component's object.</summary>
		public string tag
		{
			get { return m_gameObject.tag; }
			set { m_gameObject.tag = value; }
		}

		public T GetComponent<T>() where T : class
		{
			return m_gameObject.GetComponent<T>();
		}

		public T[] GetComponents<T>() where T : class
		{
			return m_gameObject.GetComponents<T>();
		}

		public T GetComponentInChildren<T>() where T : class
		{
			return m_gameObject.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>( bool includeInactive = false ) where T : class
		{
			return m_gameObject.GetComponentsInChildren<T>( includeInactive );
		}

		/// <summary>The components of the type on the object and on those below it, as Components.</summary>
		public Component[] GetComponentsInChildren( Type type, bool includeInactive )
		{
			return Array.FindAll( m_gameObject.GetComponentsInChildren<Component>( includeInactive ), type.IsInstanceOfType );
		}

		public void SendMessage( string methodName )
		{
			m_gameObject.SendMessage( methodName );
		}

		public void SendMessage( string methodName, object value )
		{
			m_gameObject.SendMessage( methodName, value );
		}

		public void SendMessage( string methodName, SendMessageOptions options )
		{
			m_gameObject.SendMessage( methodName, options );
		}
	}
}
