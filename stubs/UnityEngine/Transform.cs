// Stand-in for the engine's Transform: the parent and children of an object, its position, rotation
// and scale, local and in the world.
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
		public Quaternion localRotation = Quaternion.identity;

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
			get { return m_parent == null ? localPosition : m_parent.TransformPoint( localPosition ); }
			set { localPosition = m_parent == null ? value : m_parent.InverseTransformPoint( value ); }
		}

		public Quaternion rotation
		{
			get { return m_parent == null ? localRotation : m_parent.rotation * localRotation; }
			set { localRotation = m_parent == null ? value : Quaternion.Inverse( m_parent.rotation ) * value; }
		}

		/// <summary>The rotation in the world as angles in degrees.</summary>
		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler( value ); }
		}

		public Vector3 forward
		{
			get { return rotation * new Vector3( 0f, 0f, 1f ); }
		}

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
		}

		/// <summary>Turns the object by the angles in degrees about its own axes.</summary>
		public void Rotate( float xAngle, float yAngle, float zAngle )
		{
			localRotation = localRotation * Quaternion.Euler( xAngle, yAngle, zAngle );
		}

		/// <summary>Turns the object so that its forward axis points at the point.</summary>
		public void LookAt( Vector3 worldPosition, Vector3 worldUp )
		{
			Vector3 direction = worldPosition - position;
			if ( direction.sqrMagnitude > 0f )
			{
				rotation = Quaternion.LookRotation( direction, worldUp );
			}
		}

		/// <summary>A point in this object's space in the world's.</summary>
		internal Vector3 TransformPoint( Vector3 point )
		{
			Vector3 inParent = localPosition + localRotation * Vector3.Scale( localScale, point );
			return m_parent == null ? inParent : m_parent.TransformPoint( inParent );
		}

		/// <summary>A point in the world in this object's space; an axis scaled to 0 gives 0.</summary>
		private Vector3 InverseTransformPoint( Vector3 point )
		{
			Vector3 inParent = m_parent == null ? point : m_parent.InverseTransformPoint( point );
			Vector3 turned = Quaternion.Inverse( localRotation ) * ( inParent - localPosition );
			return new Vector3( Divide( turned.x, localScale.x ), Divide( turned.y, localScale.y ), Divide( turned.z, localScale.z ) );
		}

		private static float Divide( float value, float scale )
		{
			return scale == 0f ? 0f : value / scale;
		}

		public int childCount
		{
			get { return m_children.Count; }
		}

		/// <summary>The engine's old name for childCount.</summary>
		public int GetChildCount()
		{
			return m_children.Count;
		}

		public Transform GetChild( int index )
		{
			return m_children[index];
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
