// Stand-in for the engine's UnityEngine.Object: a named object that is destroyed at the end of the
// frame and then compares equal to null, as engine objects do.
using System;

namespace UnityEngine
{
	public class Object
	{
		internal bool m_destroyed;
		private string m_name;

		public virtual string name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		public static void Destroy( Object obj )
		{
			EngineLoop.DestroyAtEndOfFrame( obj );
		}

		public static void DestroyImmediate( Object obj )
		{
			EngineLoop.DestroyNow( obj );
		}

		/// <summary>Destroys the object now; the stand-in's assets may be destroyed either way.</summary>
		public static void DestroyImmediate( Object obj, bool allowDestroyingAssets )
		{
			EngineLoop.DestroyNow( obj );
		}

		/// <summary>A copy of the object, or of a component's object, with its children.</summary>
		public static Object Instantiate( Object original )
		{
			return ObjectCloner.Clone( original );
		}

		/// <summary>A copy as Instantiate( original ) makes it, placed at the position and rotation.</summary>
		public static Object Instantiate( Object original, Vector3 position, Quaternion rotation )
		{
			Object copy = ObjectCloner.Clone( original );
			Transform transform = copy is GameObject ? ( (GameObject)copy ).transform : ( (Component)copy ).transform;
			transform.position = position;
			transform.rotation = rotation;
			return copy;
		}

		/// <summary>The first active component of the type in the scene, or null.</summary>
		public static Object FindObjectOfType( Type type )
		{
			foreach ( GameObject obj in EngineLoop.ActiveObjects() )
			{
				Component found = obj.GetComponent( type );
				if ( found != null )
				{
					return found;
				}
			}
			return null;
		}

		private static bool IsNull( Object obj )
		{
			return ReferenceEquals( obj, null ) || obj.m_destroyed;
		}

		public static bool operator ==( Object a, Object b )
		{
			if ( IsNull( a ) || IsNull( b ) )
			{
				return IsNull( a ) && IsNull( b );
			}
			return ReferenceEquals( a, b );
		}

		public static bool operator !=( Object a, Object b )
		{
			return !( a == b );
		}

		public static implicit operator bool( Object obj )
		{
			return !IsNull( obj );
		}

		public override bool Equals( object other )
		{
			return other is Object ? this == (Object)other : ( other == null && IsNull( this ) );
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			return name + " (" + GetType().Name + ")";
		}
	}
}
