// Stand-in for the engine's automatic-layout GUI: controls are recorded like GUI's; no layout is
// computed.
namespace UnityEngine
{
	public static class GUILayout
	{
		public static string TextField( string text, params GUILayoutOption[] options )
		{
			return GUIScreen.Field( text, -1 );
		}

		public static void Label( string text, params GUILayoutOption[] options )
		{
			GUIScreen.Draw( "label", text );
		}

		public static bool Button( string text, params GUILayoutOption[] options )
		{
			return GUIScreen.Pressable( "button", text );
		}

		public static void Space( float pixels )
		{
		}

		public static GUILayoutOption MinHeight( float minHeight )
		{
			return new GUILayoutOption();
		}
	}
}
