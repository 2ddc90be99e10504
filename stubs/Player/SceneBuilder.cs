// Part of the host stand-in (stubs/Player): builds the scene that the command line names, as the
// engine loads a scene. Each argument is one object: [!]path[=Component,Component...], where a path
// of names separated by '/' makes children and '!' makes the object start inactive. Serialized
// fields the arguments leave empty are filled as a scene would hold them: a reference field takes
// the object named like the field (its child first), or else a new child of that name with the
// field's type; strings, arrays and lists start empty.
// An argument path:field=value sets that serialized field (or property) of the object's components
// instead: a number, a word, an enum name, or for a reference field the path of the object it takes
// (nothing after '=' leaves the reference empty).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Player
{
	public static class SceneBuilder
	{
		private const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		private const int MaxFilledDepth = 4;

		// The fields that arguments set, which the filler leaves as they are.
		private static readonly HashSet<KeyValuePair<Component, string>> s_setFields = new HashSet<KeyValuePair<Component, string>>();

		public static void Build( IEnumerable<string> objectArguments )
		{
			EngineLoop.BeginLoad();
			s_setFields.Clear();
			try
			{
				List<Component> loaded = new List<Component>();
				foreach ( string argument in objectArguments.Where( a => !IsValue( a ) ) )
				{
					loaded.AddRange( MakeObject( argument ) );
				}
				foreach ( string argument in objectArguments.Where( IsValue ) )
				{
					SetValue( argument );
				}
				Fill( loaded );
			}
			finally
			{
				EngineLoop.EndLoad();
			}
		}

		private static IEnumerable<Component> MakeObject( string argument )
		{
			bool inactive = argument.StartsWith( "!" );
			string[] parts = argument.TrimStart( '!' ).Split( new[] { '=' }, 2 );
			GameObject obj = FindOrMake( parts[0] );
			List<Component> added = new List<Component>();
			if ( parts.Length > 1 )
			{
				foreach ( string typeName in parts[1].Split( new[] { ',' }, StringSplitOptions.RemoveEmptyEntries ) )
				{
					added.Add( obj.AddComponent( FindType( typeName.Trim() ) ) );
				}
			}
			if ( inactive )
			{
				obj.SetActive( false );
			}
			return added;
		}

		private static bool IsValue( string argument )
		{
			return argument.Split( '=' )[0].Contains( ":" );
		}

		private static void SetValue( string argument )
		{
			string[] parts = argument.Split( new[] { '=' }, 2 );
			int colon = parts[0].LastIndexOf( ':' );
			string path = parts[0].Substring( 0, colon );
			string name = parts[0].Substring( colon + 1 );
			string text = parts.Length > 1 ? parts[1] : "";
			GameObject obj = FindPath( path );
			foreach ( Component component in obj != null ? obj.GetComponents<Component>() : new Component[0] )
			{
				for ( Type type = component.GetType(); type != null; type = type.BaseType )
				{
					FieldInfo field = type.GetField( name, AnyInstance );
					PropertyInfo property = type.GetProperty( name, AnyInstance );
					if ( field != null && IsSerialized( field ) )
					{
						field.SetValue( component, Parse( field.FieldType, text ) );
						s_setFields.Add( new KeyValuePair<Component, string>( component, name ) );
						return;
					}
					if ( property != null && property.CanWrite )
					{
						property.SetValue( component, Parse( property.PropertyType, text ), null );
						return;
					}
				}
			}
			throw new ArgumentException( "no object " + path + " with a field " + name );
		}

		private static object Parse( Type type, string text )
		{
			if ( type == typeof( GameObject ) || typeof( Component ).IsAssignableFrom( type ) )
			{
				if ( text == "" )
				{
					return null;
				}
				GameObject obj = FindPath( text );
				if ( obj == null )
				{
					throw new ArgumentException( "no object " + text );
				}
				return type == typeof( GameObject ) ? (object)obj : obj.GetComponent( type );
			}
			return type.IsEnum ? Enum.Parse( type, text ) : Convert.ChangeType( text, type, CultureInfo.InvariantCulture );
		}

		/// <summary>The object at a path of names from a root, inactive ones included, or null.</summary>
		public static GameObject FindPath( string path )
		{
			string[] names = path.Split( new[] { '/' }, 2 );
			foreach ( GameObject root in EngineLoop.Roots )
			{
				if ( root.name == names[0] )
				{
					Transform found = names.Length == 1 ? root.transform : root.transform.Find( names[1] );
					if ( found != null )
					{
						return found.gameObject;
					}
				}
			}
			return null;
		}

		private static GameObject FindOrMake( string path )
		{
			GameObject obj = FindPath( path );
			if ( obj != null )
			{
				return obj;
			}
			int slash = path.LastIndexOf( '/' );
			obj = new GameObject( path.Substring( slash + 1 ) );
			if ( slash >= 0 )
			{
				obj.transform.parent = FindOrMake( path.Substring( 0, slash ) ).transform;
			}
			return obj;
		}

		/// <summary>A component type by name from the program's assemblies and the UI library and SDK it is built with.</summary>
		public static Type FindType( string name )
		{
			Assembly game = Assembly.Load( "Game" );
			IEnumerable<Assembly> assemblies = new[] { game, Assembly.Load( "NGUI" ), Assembly.Load( "HSP" ) }.Concat( game.GetReferencedAssemblies().Select( Assembly.Load ) );
			foreach ( Assembly assembly in assemblies )
			{
				Type type = assembly.GetType( name ) ?? assembly.GetTypes().FirstOrDefault( t => t.Name == name );
				if ( type != null && typeof( Component ).IsAssignableFrom( type ) )
				{
					return type;
				}
			}
			throw new ArgumentException( "no component type named " + name );
		}

		private static void Fill( List<Component> loaded )
		{
			Queue<KeyValuePair<Component, int>> pending = new Queue<KeyValuePair<Component, int>>();
			foreach ( Component component in loaded )
			{
				pending.Enqueue( new KeyValuePair<Component, int>( component, 0 ) );
			}
			while ( pending.Count > 0 )
			{
				KeyValuePair<Component, int> next = pending.Dequeue();
				foreach ( Component made in FillFields( next.Key, next.Value < MaxFilledDepth ) )
				{
					pending.Enqueue( new KeyValuePair<Component, int>( made, next.Value + 1 ) );
				}
			}
		}

		private static List<Component> FillFields( Component component, bool mayMake )
		{
			List<Component> made = new List<Component>();
			for ( Type type = component.GetType(); type != typeof( MonoBehaviour ) && type != null; type = type.BaseType )
			{
				foreach ( FieldInfo field in type.GetFields( AnyInstance ) )
				{
					if ( !IsSerialized( field ) || field.GetValue( component ) != null || s_setFields.Contains( new KeyValuePair<Component, string>( component, field.Name ) ) )
					{
						continue;
					}
					Type fieldType = field.FieldType;
					if ( fieldType == typeof( string ) )
					{
						field.SetValue( component, "" );
					}
					else if ( fieldType.IsArray )
					{
						field.SetValue( component, Array.CreateInstance( fieldType.GetElementType(), 0 ) );
					}
					else if ( typeof( IList ).IsAssignableFrom( fieldType ) && !fieldType.IsAbstract && !fieldType.IsInterface )
					{
						field.SetValue( component, Activator.CreateInstance( fieldType ) );
					}
					else if ( fieldType == typeof( GameObject ) || typeof( Component ).IsAssignableFrom( fieldType ) )
					{
						object value = Reference( component, field.Name, fieldType, mayMake, made );
						if ( value != null )
						{
							field.SetValue( component, value );
						}
					}
				}
			}
			return made;
		}

		private static bool IsSerialized( FieldInfo field )
		{
			return !field.IsInitOnly && !field.IsNotSerialized && ( field.IsPublic || field.IsDefined( typeof( SerializeField ), false ) );
		}

		private static object Reference( Component owner, string name, Type fieldType, bool mayMake, List<Component> made )
		{
			Transform found = owner.transform.Find( name );
			GameObject obj = found != null ? found.gameObject : FindAnywhere( name );
			if ( obj == null )
			{
				if ( !mayMake || ( fieldType != typeof( GameObject ) && fieldType.IsAbstract ) )
				{
					return null;
				}
				obj = new GameObject( name );
				obj.transform.parent = owner.transform;
			}
			if ( fieldType == typeof( GameObject ) )
			{
				return obj;
			}
			Component component = obj.GetComponent( fieldType );
			if ( component == null && !fieldType.IsAbstract )
			{
				component = obj.AddComponent( fieldType );
				made.Add( component );
			}
			return component;
		}

		private static GameObject FindAnywhere( string name )
		{
			foreach ( GameObject root in EngineLoop.Roots )
			{
				GameObject found = FindBelow( root, name );
				if ( found != null )
				{
					return found;
				}
			}
			return null;
		}

		private static GameObject FindBelow( GameObject obj, string name )
		{
			if ( obj.name == name )
			{
				return obj;
			}
			foreach ( Transform child in obj.transform )
			{
				GameObject found = FindBelow( child.gameObject, name );
				if ( found != null )
				{
					return found;
				}
			}
			return null;
		}
	}
}
