// Part of the host stand-in (stubs/Player): builds the scene that the command line names, as the
// engine loads a scene. Each argument is one object: [!]path[=Component,Component...], where a path
// of names separated by '/' makes children and '!' makes the object start inactive. Serialized
// fields the arguments leave empty are filled as a scene would hold them: a reference field takes
// the object named like the field (its child first, else one the arguments name), or else a new
// child of that name with the field's type (a material field, the scene's material of the field's
// name); strings, arrays and lists start empty, and each empty element of a reference array or list
// takes the object named like the field and index (m_prizes[2]) the same way; an element of a
// serializable class of the scripts' own gets its references as children of such an object.
// An argument path:field=value sets that serialized field (or property) of the object's components
// (or the object's layer or tag) instead: a number, a word, an enum name, numbers x,y[,z] or
// r,g,b[,a] for a vector or colour, a name for a material or a sound clip (one to a name), or for
// a reference field the path of the object it takes
// (nothing after '=' leaves the reference empty). For an array or list, path:field=A,B,C gives all
// its elements (a vector element takes its numbers in turn) and path:field[2]=value sets one,
// growing it to hold that index.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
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

		// The scene's materials and sound clips by name: a name given twice is the one asset, shared.
		private static readonly Dictionary<string, UnityEngine.Object> s_assets = new Dictionary<string, UnityEngine.Object>();
		// The children made for empty fields, which belong to their owner: another field of the
		// same name elsewhere makes its own.
		private static readonly HashSet<GameObject> s_madeChildren = new HashSet<GameObject>();

		public static void Build( IEnumerable<string> objectArguments )
		{
			EngineLoop.BeginLoad();
			s_setFields.Clear();
			s_assets.Clear();
			s_madeChildren.Clear();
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
			int index = -1;
			int bracket = name.IndexOf( '[' );
			if ( bracket > 0 && name.EndsWith( "]" ) )
			{
				index = int.Parse( name.Substring( bracket + 1, name.Length - bracket - 2 ) );
				name = name.Substring( 0, bracket );
			}
			GameObject obj = FindPath( path );
			foreach ( Component component in obj != null ? obj.GetComponents<Component>() : new Component[0] )
			{
				for ( Type type = component.GetType(); type != null; type = type.BaseType )
				{
					FieldInfo field = type.GetField( name, AnyInstance );
					PropertyInfo property = type.GetProperty( name, AnyInstance );
					if ( field != null && IsSerialized( field ) )
					{
						field.SetValue( component, index < 0 ? Parse( field.FieldType, text ) : SetElement( field.FieldType, field.GetValue( component ) as IList, index, text ) );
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
			// The object's own layer or tag.
			FieldInfo own = obj != null ? typeof( GameObject ).GetField( name ) : null;
			if ( own != null )
			{
				own.SetValue( obj, Parse( own.FieldType, text ) );
				return;
			}
			throw new ArgumentException( "no object " + path + " with a field " + name );
		}

		/// <summary>A value of the type from its text, as scene arguments and send arguments write it.</summary>
		public static object Parse( Type type, string text )
		{
			Type element = ElementType( type );
			if ( element != null )
			{
				string[] values = text == "" ? new string[0] : text.Split( ',' );
				ConstructorInfo elementVector = VectorConstructor( element, -1 );
				int size = elementVector != null ? elementVector.GetParameters().Length : 1;
				List<object> items = new List<object>();
				for ( int i = 0; i < values.Length; i += size )
				{
					items.Add( Parse( element, string.Join( ",", values, i, Math.Min( size, values.Length - i ) ) ) );
				}
				return MakeList( type, items );
			}
			ConstructorInfo vector = VectorConstructor( type, text.Split( ',' ).Length );
			if ( vector != null )
			{
				string[] numbers = text.Split( ',' );
				return vector.Invoke( vector.GetParameters().Select( ( p, i ) => i < numbers.Length ? float.Parse( numbers[i], CultureInfo.InvariantCulture ) : p.DefaultValue ).ToArray() );
			}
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
			if ( type.IsAssignableFrom( typeof( Texture2D ) ) && type != typeof( object ) )
			{
				// A picture the scene would hold: a blank placeholder of the size written WxH.
				string[] size = text.Split( 'x' );
				return text == "" ? null : new Texture2D( int.Parse( size[0] ), int.Parse( size[1] ) );
			}
			if ( type == typeof( Material ) || type == typeof( AudioClip ) )
			{
				return NamedAsset( type, text );
			}
			if ( type.IsClass && type != typeof( string ) )
			{
				// A new object of the class named: the parameter's own or one derived from it.
				Type named = Assembly.Load( "Game" ).GetTypes().FirstOrDefault( t => t.Name == text && type.IsAssignableFrom( t ) );
				if ( named == null )
				{
					throw new ArgumentException( "no class " + text );
				}
				return Activator.CreateInstance( named );
			}
			return type.IsEnum ? Enum.Parse( type, text ) : Convert.ChangeType( text, type, CultureInfo.InvariantCulture );
		}

		/// <summary>
		/// The constructor of a vector or colour type that takes count numbers (some of them optional),
		/// or with count -1 its longest; null for other types.
		/// </summary>
		private static ConstructorInfo VectorConstructor( Type type, int count )
		{
			return type.IsValueType ? type.GetConstructors()
				.Where( c => c.GetParameters().Length > 0 && c.GetParameters().All( p => p.ParameterType == typeof( float ) ) )
				.Where( c => count < 0 || ( count <= c.GetParameters().Length && count >= c.GetParameters().Count( p => !p.IsOptional ) ) )
				.OrderByDescending( c => c.GetParameters().Length ).FirstOrDefault() : null;
		}

		/// <summary>The element type of an array or list type, or null.</summary>
		private static Type ElementType( Type type )
		{
			if ( type.IsArray )
			{
				return type.GetElementType();
			}
			return type.IsGenericType && typeof( IList ).IsAssignableFrom( type ) ? type.GetGenericArguments()[0] : null;
		}

		private static IList MakeList( Type type, List<object> items )
		{
			Type element = ElementType( type );
			IList list = type.IsArray ? Array.CreateInstance( element, items.Count ) : (IList)Activator.CreateInstance( type );
			for ( int i = 0; i < items.Count; ++i )
			{
				object item = items[i] ?? ( element.IsValueType ? Activator.CreateInstance( element ) : null );
				if ( type.IsArray )
				{
					list[i] = item;
				}
				else
				{
					list.Add( item );
				}
			}
			return list;
		}

		/// <summary>The array or list with one element set, grown to hold its index.</summary>
		private static IList SetElement( Type type, IList list, int index, string text )
		{
			List<object> items = list != null ? list.Cast<object>().ToList() : new List<object>();
			while ( items.Count <= index )
			{
				items.Add( null );
			}
			items[index] = Parse( ElementType( type ), text );
			return MakeList( type, items );
		}

		/// <summary>
		/// The arguments a scene file holds, one a line, as they would be written on the command line
		/// without the shell's quotes; blank lines and lines starting with # are left out.
		/// </summary>
		public static IEnumerable<string> ReadSceneFile( string path )
		{
			return File.ReadAllLines( path ).Select( line => line.Trim() ).Where( line => line.Length > 0 && !line.StartsWith( "#" ) );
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
					Type fieldType = field.FieldType;
					Type element = ElementType( fieldType );
					if ( IsSerialized( field ) && element != null )
					{
						IList list = (IList)field.GetValue( component ) ?? MakeList( fieldType, new List<object>() );
						field.SetValue( component, list );
						for ( int i = 0; i < list.Count; ++i )
						{
							if ( list[i] == null && ( element == typeof( GameObject ) || typeof( Component ).IsAssignableFrom( element ) ) )
							{
								list[i] = Reference( component, field.Name + "[" + i + "]", element, mayMake, made );
							}
							else if ( list[i] == null && IsPlainSerializable( element ) )
							{
								// A serializable element of the script's own: its references are children
								// of an object named like the field and index.
								Transform holder = (Transform)Reference( component, field.Name + "[" + i + "]", typeof( Transform ), mayMake, made );
								if ( holder != null )
								{
									list[i] = Activator.CreateInstance( element, true );
									FillPlain( list[i], holder, mayMake, made );
								}
							}
						}
					}
					if ( element != null || !IsSerialized( field ) || field.GetValue( component ) != null || s_setFields.Contains( new KeyValuePair<Component, string>( component, field.Name ) ) )
					{
						continue;
					}
					if ( fieldType == typeof( string ) )
					{
						field.SetValue( component, "" );
					}
					else if ( fieldType == typeof( Material ) )
					{
						field.SetValue( component, NamedAsset( fieldType, field.Name ) );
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

		private static UnityEngine.Object NamedAsset( Type type, string name )
		{
			UnityEngine.Object asset;
			if ( !s_assets.TryGetValue( type.Name + ":" + name, out asset ) )
			{
				asset = (UnityEngine.Object)Activator.CreateInstance( type );
				asset.name = name;
				s_assets[type.Name + ":" + name] = asset;
			}
			return asset;
		}

		private static bool IsPlainSerializable( Type type )
		{
			return type.IsClass && type.IsSerializable && type != typeof( string ) && !typeof( UnityEngine.Object ).IsAssignableFrom( type );
		}

		/// <summary>Fills the plain object's empty strings and references as a script's, under the holder.</summary>
		private static void FillPlain( object value, Transform holder, bool mayMake, List<Component> made )
		{
			foreach ( FieldInfo field in value.GetType().GetFields( AnyInstance ) )
			{
				if ( !IsSerialized( field ) || field.GetValue( value ) != null )
				{
					continue;
				}
				if ( field.FieldType == typeof( string ) )
				{
					field.SetValue( value, "" );
				}
				else if ( field.FieldType == typeof( GameObject ) || typeof( Component ).IsAssignableFrom( field.FieldType ) )
				{
					field.SetValue( value, Reference( holder, field.Name, field.FieldType, mayMake, made ) );
				}
			}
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
				s_madeChildren.Add( obj );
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
			if ( obj.name == name && !s_madeChildren.Contains( obj ) )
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
