// Part of the engine stand-in, with no counterpart in the engine's API: what the OnGUI calls of the
// last frame drew, as text for the host, and the presses and typing the host hands to the next pass.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUIScreen
	{
		private static List<string> s_drawing = new List<string>();
		private static List<string> s_lastPass = new List<string>();
		private static string s_press;
		private static int s_typeField = -1;
		private static string s_typeText;
		private static int s_fieldCount;

		/// <summary>The controls the last OnGUI pass drew, one line each.</summary>
		public static IList<string> Controls
		{
			get { return s_lastPass.AsReadOnly(); }
		}

		/// <summary>The next button, repeat button or toggle drawn with this text is pressed once.</summary>
		public static void Press( string text )
		{
			s_press = text;
		}

		/// <summary>True while a press waits for its control.</summary>
		public static bool IsPressPending
		{
			get { return s_press != null; }
		}

		public static void CancelPress()
		{
			s_press = null;
		}

		/// <summary>The text field drawn as number field (counted from 0 in a pass) returns text once.</summary>
		public static void Type( int field, string text )
		{
			s_typeField = field;
			s_typeText = text;
		}

		internal static void BeginPass()
		{
			s_drawing = new List<string>();
			s_fieldCount = 0;
		}

		internal static void EndPass()
		{
			s_lastPass = s_drawing;
			s_typeField = -1;
		}

		internal static bool Pressable( string kind, string text )
		{
			s_drawing.Add( kind + " \"" + text + "\"" );
			if ( s_press != null && s_press == text )
			{
				s_press = null;
				return true;
			}
			return false;
		}

		internal static void Draw( string kind, string text )
		{
			s_drawing.Add( kind + " \"" + text + "\"" );
		}

		internal static string Field( string text, int maxLength )
		{
			int field = s_fieldCount++;
			if ( field == s_typeField )
			{
				text = maxLength >= 0 && s_typeText.Length > maxLength ? s_typeText.Substring( 0, maxLength ) : s_typeText;
				s_typeField = -1;
			}
			s_drawing.Add( "field " + field + " \"" + text + "\"" );
			return text;
		}
	}
}
