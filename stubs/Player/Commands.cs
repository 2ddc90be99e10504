// Part of the host stand-in (stubs/Player): the typed commands. Each action acts the way a player's
// touch or the scene would, in one frame, and then runs one more frame so that the screen shows
// its result.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Player
{
	public class Commands
	{
		private const string Help =
			"commands: frames N | press <button text> | type <field number> <text> | click <object path> |\n" +
			"          send <object path> <method> [arguments] | call <class> <method> [arguments] |\n" +
			"          event <name> [arguments] | key <KeyCode> | dump [object path] | quit";

		private const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		private const BindingFlags AnyStatic = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

		private readonly TextWriter m_out;

		public Commands( TextWriter output )
		{
			m_out = output;
		}

		/// <summary>Runs one command line; false once the command is quit or the program quit.</summary>
		public bool Run( string line )
		{
			string[] words = line.Trim().Split( new[] { ' ' }, 2 );
			string rest = words.Length > 1 ? words[1].Trim() : "";
			switch ( words[0] )
			{
				case "":
					break;
				case "frames":
					int count;
					EngineLoop.RunFrames( int.TryParse( rest, out count ) ? count : 1 );
					break;
				case "press":
					GUIScreen.Press( rest );
					EngineLoop.RunFrame();
					if ( GUIScreen.IsPressPending )
					{
						GUIScreen.CancelPress();
						m_out.WriteLine( "no control \"" + rest + "\" on the screen" );
						break;
					}
					EngineLoop.RunFrame();
					break;
				case "type":
					string[] field = rest.Split( new[] { ' ' }, 2 );
					int index;
					if ( !int.TryParse( field[0], out index ) )
					{
						m_out.WriteLine( "type needs a field number, as dump shows it" );
						break;
					}
					GUIScreen.Type( index, field.Length > 1 ? field[1] : "" );
					EngineLoop.RunFrames( 2 );
					break;
				case "click":
					Send( rest, "OnClick", new string[0] );
					break;
				case "send":
				case "call":
					string[] parts = Words( rest );
					if ( parts.Length < 2 )
					{
						m_out.WriteLine( words[0] + " needs " + ( words[0] == "send" ? "an object path" : "a class" ) + " and a method" );
						break;
					}
					if ( words[0] == "send" )
					{
						Send( parts[0], parts[1], parts.Skip( 2 ).ToArray() );
					}
					else
					{
						Call( parts[0], parts[1], parts.Skip( 2 ).ToArray() );
					}
					break;
				case "event":
					string[] eventParts = Words( rest );
					if ( eventParts.Length < 1 )
					{
						m_out.WriteLine( "event needs an event name" );
						break;
					}
					RaiseEvent( eventParts[0], eventParts.Skip( 1 ).ToArray() );
					break;
				case "key":
					KeyCode key;
					if ( !Enum.TryParse( rest, out key ) )
					{
						m_out.WriteLine( "no key " + rest );
						break;
					}
					Input.PressKey( key );
					EngineLoop.RunFrames( 2 );
					break;
				case "dump":
					if ( rest.Length > 0 && SceneBuilder.FindPath( rest ) == null )
					{
						m_out.WriteLine( "no object " + rest );
						break;
					}
					m_out.Write( rest.Length > 0 ? DumpTree( SceneBuilder.FindPath( rest ) ) : Dump() );
					break;
				case "quit":
					return false;
				default:
					m_out.WriteLine( Help );
					break;
			}
			return !EngineLoop.QuitRequested;
		}

		/// <summary>The words of the arguments, or "quoted words" for one string argument.</summary>
		private static string[] Words( string text )
		{
			return Regex.Matches( text, "\"([^\"]*)\"|\\S+" ).Cast<Match>().Select( m => m.Groups[1].Success ? m.Groups[1].Value : m.Value ).ToArray();
		}

		/// <summary>
		/// Calls the method on each of the object's scripts that has it, in any access, as the engine's
		/// SendMessage does, with the arguments converted to its parameters' types as scene values are;
		/// prints what a method that is not a coroutine returns. SetActive sets the object's own active
		/// flag, as the scene's wiring would, an inactive object's too.
		/// </summary>
		private void Send( string path, string method, string[] arguments )
		{
			GameObject obj = SceneBuilder.FindPath( path );
			bool active;
			if ( obj != null && method == "SetActive" && arguments.Length == 1 && bool.TryParse( arguments[0], out active ) )
			{
				obj.SetActive( active );
				EngineLoop.RunFrames( 2 );
				return;
			}
			if ( obj == null || !obj.activeInHierarchy )
			{
				m_out.WriteLine( "no active object " + path );
				return;
			}
			bool received = false;
			foreach ( MonoBehaviour behaviour in obj.GetComponents<MonoBehaviour>() )
			{
				MethodInfo handler = FindMethod( behaviour.GetType(), method, arguments.Length );
				if ( handler == null )
				{
					continue;
				}
				received = true;
				if ( !Invoke( behaviour, handler, arguments ) )
				{
					return;
				}
			}
			if ( !received )
			{
				m_out.WriteLine( "no method " + method + " on " + path );
			}
			EngineLoop.RunFrames( 2 );
		}

		/// <summary>
		/// Calls the static method of the project's class, in any access, as the project's code would,
		/// with the arguments converted as send converts them; prints what it returns. A class's static
		/// member, Class.Member, has the method of its value called (RunModifierStorage.UseItemIDList Add).
		/// </summary>
		private void Call( string className, string method, string[] arguments )
		{
			Type type = GameType( className );
			object target = type == null ? StaticMember( className ) : null;
			type = target != null ? target.GetType() : type;
			MethodInfo handler = type != null ? FindMethod( type, method, arguments.Length, target != null ? AnyInstance : AnyStatic ) : null;
			if ( handler == null )
			{
				m_out.WriteLine( "no static method " + method + " on " + className );
				return;
			}
			if ( Invoke( target, handler, arguments ) )
			{
				EngineLoop.RunFrames( 2 );
			}
		}

		/// <summary>
		/// Raises the run's event through the program's EventDispatch, as the runner would, with the
		/// arguments converted to the parameter types of a handler of it (Event_name) in the program.
		/// </summary>
		private void RaiseEvent( string name, string[] arguments )
		{
			object[] values = new object[0];
			if ( arguments.Length > 0 )
			{
				MethodInfo handler = Assembly.Load( "Game" ).GetTypes().SelectMany( t => t.GetMethods( AnyInstance | BindingFlags.Static ) )
					.FirstOrDefault( m => m.Name == "Event_" + name && m.GetParameters().Length == arguments.Length );
				values = handler != null ? Values( handler, arguments ) : null;
				if ( handler == null )
				{
					m_out.WriteLine( "no handler Event_" + name + " takes " + arguments.Length + " arguments" );
				}
				if ( values == null )
				{
					return;
				}
			}
			try
			{
				EventDispatch.GenerateEvent( name, values );
			}
			catch ( Exception e )
			{
				Debug.LogException( e is TargetInvocationException ? e.InnerException : e );
			}
			EngineLoop.RunFrames( 2 );
		}

		/// <summary>
		/// The arguments converted to the method's parameter types; null when they do not fit, after
		/// printing why.
		/// </summary>
		private object[] Values( MethodInfo handler, string[] arguments )
		{
			ParameterInfo[] parameters = handler.GetParameters();
			if ( parameters.Length != arguments.Length )
			{
				m_out.WriteLine( handler.Name + " takes " + parameters.Length + " arguments: " + string.Join( ", ", parameters.Select( p => p.ParameterType.Name + " " + p.Name ) ) );
				return null;
			}
			object[] values = new object[parameters.Length];
			for ( int i = 0; i < values.Length; ++i )
			{
				try
				{
					values[i] = ( arguments[i] == "null" && !parameters[i].ParameterType.IsValueType ) ? null : StaticValue( parameters[i].ParameterType, arguments[i] ) ?? SceneBuilder.Parse( parameters[i].ParameterType, arguments[i] );
				}
				catch ( Exception )
				{
					m_out.WriteLine( "bad argument \"" + arguments[i] + "\" for " + parameters[i].ParameterType.Name + " " + parameters[i].Name );
					return null;
				}
			}
			return values;
		}

		/// <summary>
		/// Invokes the method on the script (null for a static one) with the arguments converted to its
		/// parameters' types; false when they do not fit, after printing why.
		/// </summary>
		private bool Invoke( object target, MethodInfo handler, string[] arguments )
		{
			object[] values = Values( handler, arguments );
			if ( values == null )
			{
				return false;
			}
			MonoBehaviour behaviour = target as MonoBehaviour;
			try
			{
				object result = handler.Invoke( target, values );
				IEnumerator routine = result as IEnumerator;
				if ( routine != null && behaviour != null )
				{
					behaviour.StartCoroutine( routine );
				}
				else if ( handler.ReturnType != typeof( void ) )
				{
					m_out.WriteLine( handler.Name + " returned " + result );
				}
			}
			catch ( TargetInvocationException e )
			{
				Debug.LogException( e.InnerException );
			}
			return true;
		}

		/// <summary>
		/// For an argument Class.Member of a class type that is not a component, the value of that
		/// static property or field of the project's class (ServerInterface.EnergyBoostState), as the
		/// project's callers pass it; else null.
		/// </summary>
		private static object StaticValue( Type type, string text )
		{
			if ( !type.IsClass || type == typeof( string ) || typeof( Component ).IsAssignableFrom( type ) )
			{
				return null;
			}
			return StaticMember( text );
		}

		/// <summary>The value of the static property or field Class.Member of the project's class; else null.</summary>
		private static object StaticMember( string text )
		{
			int dot = text.LastIndexOf( '.' );
			if ( dot < 0 )
			{
				return null;
			}
			Type owner = GameType( text.Substring( 0, dot ) );
			PropertyInfo property = owner != null ? owner.GetProperty( text.Substring( dot + 1 ), AnyStatic ) : null;
			FieldInfo field = owner != null ? owner.GetField( text.Substring( dot + 1 ), AnyStatic ) : null;
			return property != null ? property.GetValue( null ) : ( field != null ? field.GetValue( null ) : null );
		}

		/// <summary>The project's class of that full or plain name, or null.</summary>
		private static Type GameType( string name )
		{
			Assembly game = Assembly.Load( "Game" );
			return game.GetType( name ) ?? game.GetTypes().FirstOrDefault( t => t.Name == name );
		}

		/// <summary>The method of that name from the script's own class up, with count parameters where it has such a one.</summary>
		private static MethodInfo FindMethod( Type type, string name, int count, BindingFlags flags = AnyInstance )
		{
			MethodInfo found = null;
			for ( Type t = type; t != null; t = t.BaseType )
			{
				foreach ( MethodInfo method in t.GetMethods( flags | BindingFlags.Static | BindingFlags.DeclaredOnly ) )
				{
					if ( method.Name == name && ( found == null || ( method.GetParameters().Length == count && found.GetParameters().Length != count ) ) )
					{
						found = method;
					}
				}
			}
			return found;
		}

		/// <summary>
		/// What a component shows, where it has them: text, sprite, texture, colour when not white, a
		/// panel's alpha (a widget's shows in its colour), a scroll bar's value, whether an effect, sound or
		/// animation plays, a sound's clip and volume, what a camera clears, and a renderer's materials
		/// with their textures and colours; an atlas's replacement and texture. A destroyed object shows as none.
		/// </summary>
		private static readonly string[] Shown = { "text", "spriteName", "mainTexture", "color", "alpha", "scrollValue", "isPlaying", "clip", "volume", "clearFlags", "sharedMaterials" };

		/// <summary>The object tree with active flags and components, then the last OnGUI controls.</summary>
		public static string Dump()
		{
			StringBuilder text = new StringBuilder();
			foreach ( GameObject root in EngineLoop.Roots )
			{
				DumpObject( text, root, 0 );
			}
			text.AppendLine( "OnGUI:" );
			foreach ( string control in GUIScreen.Controls )
			{
				text.AppendLine( "  " + control );
			}
			return text.ToString();
		}

		/// <summary>One object's tree, as dump prints it.</summary>
		public static string DumpTree( GameObject obj )
		{
			StringBuilder text = new StringBuilder();
			DumpObject( text, obj, 0 );
			return text.ToString();
		}

		private static void DumpObject( StringBuilder text, GameObject obj, int depth )
		{
			text.Append( new string( ' ', depth * 2 ) ).Append( obj.name ).Append( obj.activeSelf ? " [active]" : " [inactive]" ).Append( Place( obj.transform ) );
			string separator = " ";
			foreach ( Component component in obj.GetComponents<Component>() )
			{
				if ( component is Transform )
				{
					continue;
				}
				Behaviour behaviour = component as Behaviour;
				text.Append( separator ).Append( component.GetType().Name ).Append( Describe( component ) ).Append( behaviour != null && !behaviour.enabled ? " (disabled)" : "" );
				separator = ", ";
			}
			text.AppendLine();
			foreach ( Transform child in obj.transform )
			{
				DumpObject( text, child.gameObject, depth + 1 );
			}
		}

		/// <summary>The object's position, rotation (in degrees) and scale under its parent, each where it is not the rest one.</summary>
		private static string Place( Transform transform )
		{
			StringBuilder text = new StringBuilder();
			Vector3 angles = transform.localRotation.eulerAngles;
			if ( transform.localPosition.magnitude > 0.01f )
			{
				text.Append( " pos=" ).Append( transform.localPosition );
			}
			if ( angles.magnitude > 0.01f )
			{
				text.Append( " rot=" ).Append( angles );
			}
			if ( ( transform.localScale - Vector3.one ).magnitude > 0.01f )
			{
				text.Append( " scale=" ).Append( transform.localScale );
			}
			return text.ToString();
		}

		private static string Describe( Component component )
		{
			StringBuilder text = new StringBuilder();
			foreach ( string name in Shown )
			{
				PropertyInfo property = component.GetType().GetProperty( name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase );
				if ( name == "alpha" && component.GetType().GetProperty( "color" ) != null )
				{
					continue;
				}
				FieldInfo field = property == null ? component.GetType().GetField( name, BindingFlags.Public | BindingFlags.Instance ) : null;
				object value = property != null ? property.GetValue( component, null ) : ( field != null ? field.GetValue( component ) : null );
				if ( value != null && !value.Equals( Color.white ) && !( value is UnityEngine.Object && (UnityEngine.Object)value == null ) )
				{
					object shown = value is Array ? "[" + string.Join( ", ", ( (Array)value ).Cast<object>() ) + "]" : value;
					text.Append( ' ' ).Append( name ).Append( '=' ).Append( value is string ? "\"" + value + "\"" : shown );
				}
			}
			UIAtlas atlas = component as UIAtlas;
			if ( atlas != null && atlas.replacement != null )
			{
				text.Append( " replacement=" ).Append( atlas.replacement.name );
			}
			if ( atlas != null && atlas.spriteMaterial != null && atlas.spriteMaterial.mainTexture != null )
			{
				text.Append( " texture=" ).Append( atlas.spriteMaterial.mainTexture.ToString() );
			}
			return text.ToString();
		}
	}
}
