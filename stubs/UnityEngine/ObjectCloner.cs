// Part of the engine stand-in, with no counterpart in the engine's API: the copy that
// Object.Instantiate makes of an object and its children, as the engine makes it. Serialized fields
// are copied (lists and arrays as new ones); a reference into the copied tree points at its copy,
// any other reference stays. The copy wakes (Awake, OnEnable) once it is complete.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class ObjectCloner
	{
		private const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		public static Object Clone( Object original )
		{
			GameObject source = original as GameObject ?? ( (Component)original ).gameObject;
			Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
			GameObject copy = new GameObject( source.name + "(Clone)" );
			copy.SetActive( false );
			CopyTree( source, copy, copies );
			foreach ( KeyValuePair<Object, Object> pair in copies )
			{
				if ( pair.Key is Component )
				{
					CopyFields( (Component)pair.Key, (Component)pair.Value, copies );
				}
			}
			copy.SetActive( source.activeSelf );
			return copies[original];
		}

		/// <summary>Makes the components and children of copy, all asleep under the inactive copy root.</summary>
		private static void CopyTree( GameObject source, GameObject copy, Dictionary<Object, Object> copies )
		{
			copies[source] = copy;
			foreach ( Component component in source.m_components )
			{
				copies[component] = component is Transform ? copy.transform : copy.AddComponent( component.GetType() );
			}
			foreach ( Transform child in source.transform )
			{
				GameObject childCopy = new GameObject( child.name );
				childCopy.transform.parent = copy.transform;
				childCopy.SetActive( child.gameObject.activeSelf );
				CopyTree( child.gameObject, childCopy, copies );
			}
		}

		/// <summary>The engine's own components copy their public fields, scripts their serialized ones.</summary>
		private static void CopyFields( Component source, Component copy, Dictionary<Object, Object> copies )
		{
			if ( source is Behaviour )
			{
				( (Behaviour)copy ).enabled = ( (Behaviour)source ).enabled;
			}
			Assembly engine = typeof( Object ).Assembly;
			for ( Type type = source.GetType(); type != null && type != typeof( Object ); type = type.BaseType )
			{
				foreach ( FieldInfo field in type.GetFields( AnyInstance ) )
				{
					bool serialized = field.IsPublic || ( type.Assembly != engine && field.IsDefined( typeof( SerializeField ), false ) );
					if ( serialized && !field.IsInitOnly && !field.IsNotSerialized )
					{
						field.SetValue( copy, Copy( field.GetValue( source ), copies ) );
					}
				}
			}
		}

		private static object Copy( object value, Dictionary<Object, Object> copies )
		{
			Object obj = value as Object;
			Object found;
			if ( !ReferenceEquals( obj, null ) )
			{
				return copies.TryGetValue( obj, out found ) ? found : obj;
			}
			Array array = value as Array;
			if ( array != null )
			{
				Array copied = Array.CreateInstance( array.GetType().GetElementType(), array.Length );
				for ( int i = 0; i < array.Length; ++i )
				{
					copied.SetValue( Copy( array.GetValue( i ), copies ), i );
				}
				return copied;
			}
			IList list = value as IList;
			if ( list != null )
			{
				IList copied = (IList)Activator.CreateInstance( value.GetType() );
				foreach ( object item in list )
				{
					copied.Add( Copy( item, copies ) );
				}
				return copied;
			}
			return value;
		}
	}
}
