// Stand-in for the engine's Transform: the parent and children of an object and its position.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		private Transform m_parent;
		private readonly List<Transform> m_children = new List<Transform>();

		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return m_parent; }
			set { SetParent( value ); }
		}

		public void SetParent( Transform newParent )
		{
			bool wasActive = gameObject.activeInHierarchy;
			if ( m_parent != null )
			{
				m_parent.m_children.Remove( this );
			}
			else
			{
				EngineLoop.RemoveRoot( gameObject );
			}
			m_parent = newParent;
			if ( m_parent != null )
			{
				m_parent.m_children.Add( this );
			}
			else
			{
				EngineLoop.AddRoot( gameObject );
			}
			EngineLoop.OnHierarchyActiveChanged( gameObject, wasActive );
		}

		public Vector3 position
		{
			get { return m_parent == null ? localPosition : m_parent.position + localPosition; }
			set { localPosition = m_parent == null ? value : value - m_parent.position; }
		}

		/// <summary>
		/// A child by name, or a descendant by a path of names.
		/// </summary>
		public Transform Find( string name )
		{
			Transform current = this;
			foreach ( string part in name.Split( '/' ) )
			{
				Transform next = null;
				foreach ( Transform child in current.m_children )
				{
					if ( child.name == part )
					{
						next = child;
						break;
					}
				}
				if ( next == null )
				{
					return null;
				}
				current = next;
			}
			return current;
		}

		public IEnumerator GetEnumerator()
		{
			return m_children.ToArray().GetEnumerator();
		}
	}
}
