// Stand-in for the engine's immediate-mode GUI: each control is recorded for the host's screen
// (GUIScreen); a button returns true once after the host pressed its text, a text field returns
// what the host typed into it. Nothing is drawn.
namespace UnityEngine
{
	/// <summary>
	/// Each control is recorded as a line for GUIScreen instead of drawn, with position and style
	/// ignored; a button or toggle reacts only to a press the host set for its exact text, and an
	/// image counts as its name.
	/// </summary>
	public static class GUI
	{
		private static readonly GUISkin s_skin = new GUISkin();

		public static GUISkin skin
		{
			get { return s_skin; }
		}

		private static string TextOf( Texture image )
		{
			return image == null ? "" : image.name;
		}

		private static string TextOf( GUIContent content )
		{
			return content == null ? "" : content.text ?? TextOf( content.image );
		}

		public static bool Button( Rect position, string text )
		{
			return GUIScreen.Pressable( "button", text );
		}

		public static bool Button( Rect position, Texture image )
		{
			return GUIScreen.Pressable( "button", TextOf( image ) );
		}

		public static bool Button( Rect position, GUIContent content )
		{
			return GUIScreen.Pressable( "button", TextOf( content ) );
		}

		public static bool Button( Rect position, string text, GUIStyle style )
		{
			return Button( position, text );
		}

		public static bool Button( Rect position, Texture image, GUIStyle style )
		{
			return Button( position, image );
		}

		public static bool Button( Rect position, GUIContent content, GUIStyle style )
		{
			return Button( position, content );
		}

		public static bool RepeatButton( Rect position, string text )
		{
			// True once per host press, unlike Unity, where a repeat button returns true on every
			// frame while it is held down.
			return GUIScreen.Pressable( "repeat button", text );
		}

		public static bool RepeatButton( Rect position, Texture image )
		{
			return GUIScreen.Pressable( "repeat button", TextOf( image ) );
		}

		public static bool RepeatButton( Rect position, GUIContent content )
		{
			return GUIScreen.Pressable( "repeat button", TextOf( content ) );
		}

		public static bool RepeatButton( Rect position, string text, GUIStyle style )
		{
			return RepeatButton( position, text );
		}

		public static bool RepeatButton( Rect position, Texture image, GUIStyle style )
		{
			return RepeatButton( position, image );
		}

		public static bool RepeatButton( Rect position, GUIContent content, GUIStyle style )
		{
			return RepeatButton( position, content );
		}

		public static void Label( Rect position, string text )
		{
			GUIScreen.Draw( "label", text );
		}

		public static void Label( Rect position, Texture image )
		{
			GUIScreen.Draw( "label", TextOf( image ) );
		}

		public static void Label( Rect position, GUIContent content )
		{
			GUIScreen.Draw( "label", TextOf( content ) );
		}

		public static void Label( Rect position, string text, GUIStyle style )
		{
			Label( position, text );
		}

		public static void Label( Rect position, Texture image, GUIStyle style )
		{
			Label( position, image );
		}

		public static void Label( Rect position, GUIContent content, GUIStyle style )
		{
			Label( position, content );
		}

		public static string TextField( Rect position, string text )
		{
			return GUIScreen.Field( text, -1 );
		}

		public static string TextField( Rect position, string text, int maxLength )
		{
			return GUIScreen.Field( text, maxLength );
		}

		public static string TextField( Rect position, string text, GUIStyle style )
		{
			return GUIScreen.Field( text, -1 );
		}

		public static string TextField( Rect position, string text, int maxLength, GUIStyle style )
		{
			return GUIScreen.Field( text, maxLength );
		}

		public static Vector2 BeginScrollView( Rect position, Vector2 scrollPosition, Rect viewRect )
		{
			// The scroll position comes back unchanged and nothing is clipped, unlike Unity, which
			// clips the contents to the view.
			return scrollPosition;
		}

		public static Vector2 BeginScrollView( Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical )
		{
			return scrollPosition;
		}

		public static void EndScrollView()
		{
		}

		public static void Box( Rect position, string text )
		{
			GUIScreen.Draw( "box", text );
		}

		public static void Box( Rect position, Texture image )
		{
			GUIScreen.Draw( "box", TextOf( image ) );
		}

		public static void Box( Rect position, GUIContent content )
		{
			GUIScreen.Draw( "box", TextOf( content ) );
		}

		public static void Box( Rect position, string text, GUIStyle style )
		{
			Box( position, text );
		}

		public static void Box( Rect position, Texture image, GUIStyle style )
		{
			Box( position, image );
		}

		public static void Box( Rect position, GUIContent content, GUIStyle style )
		{
			Box( position, content );
		}

		public static void BeginGroup( Rect position )
		{
		}

		public static void BeginGroup( Rect position, string text )
		{
			GUIScreen.Draw( "group", text );
		}

		public static void BeginGroup( Rect position, Texture image )
		{
			GUIScreen.Draw( "group", TextOf( image ) );
		}

		public static void BeginGroup( Rect position, GUIContent content )
		{
			GUIScreen.Draw( "group", TextOf( content ) );
		}

		public static void BeginGroup( Rect position, GUIStyle style )
		{
		}

		public static void BeginGroup( Rect position, string text, GUIStyle style )
		{
			BeginGroup( position, text );
		}

		public static void BeginGroup( Rect position, Texture image, GUIStyle style )
		{
			BeginGroup( position, image );
		}

		public static void BeginGroup( Rect position, GUIContent content, GUIStyle style )
		{
			BeginGroup( position, content );
		}

		public static void EndGroup()
		{
		}

		public static bool Toggle( Rect position, bool value, string text )
		{
			return GUIScreen.Pressable( value ? "toggle [x]" : "toggle [ ]", text ) ? !value : value;
		}

		public static bool Toggle( Rect position, bool value, Texture image )
		{
			return Toggle( position, value, TextOf( image ) );
		}

		public static bool Toggle( Rect position, bool value, GUIContent content )
		{
			return Toggle( position, value, TextOf( content ) );
		}

		public static bool Toggle( Rect position, bool value, string text, GUIStyle style )
		{
			return Toggle( position, value, text );
		}

		public static bool Toggle( Rect position, bool value, Texture image, GUIStyle style )
		{
			return Toggle( position, value, image );
		}

		public static bool Toggle( Rect position, bool value, GUIContent content, GUIStyle style )
		{
			return Toggle( position, value, content );
		}

		public static float HorizontalSlider( Rect position, float value, float leftValue, float rightValue )
		{
			// The value always comes back unchanged, as nothing can drag it; Unity returns the
			// value the user dragged the thumb to.
			GUIScreen.Draw( "slider", value + " in " + leftValue + ".." + rightValue );
			return value;
		}
	}
}
