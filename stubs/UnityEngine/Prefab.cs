// Part of the engine stand-in, with no counterpart in the engine's API: a prefab, an object kept as an
// asset (in src/Resources or in an asset bundle) that Instantiate copies into the scene. It is a text
// file, <name>.prefab, one line for each object of its tree and each value, in the form of the
// Player's scene arguments: "[!]path[=Component,...]", a path of names from the root (the first
// line's object), "!" for an object that starts inactive; "path:field=value" sets a field or property
// of the object's components to a number, a word, an enum name or "x,y,z" for a vector. Lines
// starting with "#" are comments. The asset lies under an inactive holder outside the scene, so none
// of its scripts runs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	internal static class Prefab
	{
		private const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		/// <summary>The prefab's root object, built from the text of a .prefab file.</summary>
		public static GameObject Build( string name, byte[] bytes )
		{
			GameObject holder = new GameObject( name + " (asset)" );
			holder.SetActive( false );
			EngineLoop.RemoveRoot( holder );
			GameObject root = null;
			foreach ( string raw in Encoding.UTF8.GetString( bytes ).Split( '\n' ) )
			{
				string line = raw.Trim();
				if ( line.Length == 0 || line.StartsWith( "#" ) )
				{
					continue;
				}
				string[] parts = line.Split( new[] { '=' }, 2 );
				if ( parts[0].Contains( ":" ) )
				{
					int colon = parts[0].LastIndexOf( ':' );
					SetValue( Find( root, parts[0].Substring( 0, colon ) ), parts[0].Substring( colon + 1 ), parts.Length > 1 ? parts[1] : "" );
					continue;
				}
				bool inactive = parts[0].StartsWith( "!" );
				string path = parts[0].TrimStart( '!' );
				int slash = path.LastIndexOf( '/' );
				GameObject obj = new GameObject( path.Substring( slash + 1 ) );
				obj.transform.parent = root == null ? holder.transform : Find( root, path.Substring( 0, slash ) ).transform;
				root = root ?? obj;
				if ( parts.Length > 1 )
				{
					foreach ( string typeName in parts[1].Split( ',' ) )
					{
						obj.AddComponent( FindType( typeName.Trim() ) );
					}
				}
				if ( inactive )
				{
					obj.SetActive( false );
				}
			}
			return root;
		}

		/// <summary>The object at a path of names from the root, the root's own name first.</summary>
		private static GameObject Find( GameObject root, string path )
		{
			int slash = path.IndexOf( '/' );
			Transform found = root == null || path.Split( '/' )[0] != root.name ? null : slash < 0 ? root.transform : root.transform.Find( path.Substring( slash + 1 ) );
			if ( found == null )
			{
				throw new ArgumentException( "prefab has no object " + path );
			}
			return found.gameObject;
		}

		private static void SetValue( GameObject obj, string name, string text )
		{
			foreach ( Component component in obj.GetComponents<Component>() )
			{
				for ( Type type = component.GetType(); type != null; type = type.BaseType )
				{
					FieldInfo field = type.GetField( name, AnyInstance | BindingFlags.DeclaredOnly );
					if ( field != null )
					{
						field.SetValue( component, Parse( field.FieldType, text ) );
						return;
					}
					PropertyInfo property = type.GetProperty( name, AnyInstance | BindingFlags.DeclaredOnly );
					if ( property != null && property.CanWrite )
					{
						property.SetValue( component, Parse( property.PropertyType, text ), null );
						return;
					}
				}
			}
			throw new ArgumentException( "prefab object " + obj.name + " has no field " + name );
		}

		private static object Parse( Type type, string text )
		{
			if ( type == typeof( Vector3 ) )
			{
				string[] numbers = text.Split( ',' );
				return new Vector3( ParseFloat( numbers[0] ), ParseFloat( numbers[1] ), ParseFloat( numbers[2] ) );
			}
			return type.IsEnum ? Enum.Parse( type, text ) : Convert.ChangeType( text, type, CultureInfo.InvariantCulture );
		}

		private static float ParseFloat( string text )
		{
			return float.Parse( text, CultureInfo.InvariantCulture );
		}

		/// <summary>The component class of that name, with or without its namespace, in the loaded assemblies.</summary>
		private static Type FindType( string name )
		{
			foreach ( Assembly assembly in AppDomain.CurrentDomain.GetAssemblies() )
			{
				Type[] types;
				try
				{
					types = assembly.GetTypes();
				}
				catch ( ReflectionTypeLoadException )
				{
					continue;
				}
				foreach ( Type type in types )
				{
					if ( ( type.FullName == name || type.Name == name ) && typeof( Component ).IsAssignableFrom( type ) )
					{
						return type;
					}
				}
			}
			throw new ArgumentException( "no component class " + name );
		}
	}
}
