/*
 * Wraps the UnityEngine.GUI immediate-mode controls so that callers can give rectangles in
 * Env.width by Env.height units instead of screen pixels. Every wrapper passes its rectangle
 * through CreateRect, forwards the other arguments unchanged, and returns whatever GUI returns.
 * Begin/End pairs must still be matched exactly as with GUI itself.
 */
using UnityEngine;

namespace Belletra
{
    /// <summary>
    /// GUI.ControlのCustom実装.
    /// </summary>
    public class CustomGUI : Object
    {
        /// <summary>
        /// Unity2DとGUIは座標系の基準が異なるので、変換する必要がある.
        /// </summary>
        /// <returns>Unityのゲーム空間の大きさを掛けた値</returns>
        /// <param name="srcRect">元となる場所.</param>
        public static Rect CreateRect( Rect srcRect )
        {
            // The scale is the real screen size divided by the design size. For a 1280x720 screen
            // with a 640x360 design size, both factors are 2.
            float scaleX = Screen.width / Env.width;
            float scaleY = Screen.height / Env.height;
            // With the factors above, Rect(10, 20, 100, 50) becomes Rect(20, 40, 200, 100).
            // Position and size are scaled by the same factor.
            return new Rect( srcRect.x * scaleX, srcRect.y * scaleY, srcRect.width * scaleX, srcRect.height * scaleY );
        }



        /// <summary>
        /// GUI.Button returns true only on the frame the button is clicked, so callers test the
        /// result each time OnGUI runs.
        /// </summary>
        public static bool Button( Rect rect, string text )
        {
            return GUI.Button( CreateRect(rect), text );
        }
        public static bool Button( Rect rect, Texture image )
        {
            return GUI.Button( CreateRect(rect), image );
        }
        public static bool Button( Rect rect, GUIContent content )
        {
            return GUI.Button( CreateRect(rect), content );
        }
        public static bool Button( Rect rect, string text, GUIStyle style )
        {
            return GUI.Button( CreateRect(rect), text, style );
        }
        public static bool Button( Rect rect, Texture image, GUIStyle style )
        {
            return GUI.Button( CreateRect(rect), image, style );
        }
        public static bool Button( Rect rect, GUIContent content, GUIStyle style )
        {
            return GUI.Button( CreateRect(rect), content, style );
        }
		
		
        /// <summary>
        /// Unlike Button, GUI.RepeatButton returns true on every frame while the button is held
        /// down.
        /// </summary>
        public static bool RepeatButton( Rect rect, string text )
        {
            return GUI.RepeatButton( CreateRect(rect), text );
        }
        public static bool RepeatButton( Rect rect, Texture image )
        {
            return GUI.RepeatButton( CreateRect(rect), image );
        }
        public static bool RepeatButton( Rect rect, GUIContent content )
        {
            return GUI.RepeatButton( CreateRect(rect), content );
        }
        public static bool RepeatButton( Rect rect, string text, GUIStyle style )
        {
            return GUI.RepeatButton( CreateRect(rect), text, style );
        }
        public static bool RepeatButton( Rect rect, Texture image, GUIStyle style )
        {
            return GUI.RepeatButton( CreateRect(rect), image, style );
        }
        public static bool RepeatButton( Rect rect, GUIContent content, GUIStyle style )
        {
            return GUI.RepeatButton( CreateRect(rect), content, style );
        }
		
		
		

        /// <summary>
        /// Labels only draw, so there is nothing to return. Only the rectangle is scaled, not the
        /// text size.
        /// </summary>
        public static void Label( Rect rect, string text )
        {
            GUI.Label( CreateRect(rect), text );
        }
        public static void Label( Rect rect, Texture image )
        {
            GUI.Label( CreateRect(rect), image );
        }
        public static void Label( Rect rect, GUIContent content )
        {
            GUI.Label( CreateRect(rect), content );
        }
        public static void Label( Rect rect, string text, GUIStyle style )
        {
            GUI.Label( CreateRect(rect), text, style );
        }
        public static void Label( Rect rect, Texture image, GUIStyle style )
        {
            GUI.Label( CreateRect(rect), image, style );
        }
        public static void Label( Rect rect, GUIContent content, GUIStyle style )
        {
            GUI.Label( CreateRect(rect), content, style );
        }
		
		
		
		
		
        /// <summary>
        /// GUI.TextField returns the edited string, so callers must store the result or the edit is
        /// lost on the next frame.
        /// </summary>
        public static string TextField( Rect rect, string text )
        {
            return GUI.TextField( CreateRect(rect), text );
        }
        /// <summary>
        /// maxLength counts characters and is not scaled.
        /// </summary>
        public static string TextField( Rect rect, string text, int maxLength )
        {
            return GUI.TextField( CreateRect(rect), text, maxLength );
        }
		public static string TextField( Rect rect, string text, GUIStyle style )
        {
            return GUI.TextField( CreateRect(rect), text, style );
        }
        public static string TextField( Rect rect, string text, int maxLength, GUIStyle style )
        {
            return GUI.TextField( CreateRect(rect), text, maxLength, style );
        }
		
		

        /// <summary>
        /// Both the visible area and the content area are scaled. scrollPosition passes through
        /// unscaled, so the value kept between frames is in screen pixels, not design units.
        /// </summary>
        public static Vector2 BeginScrollView( Rect position, Vector2 scrollPosition, Rect viewRect )
        {
            Rect newPosition = CreateRect( position );
            Rect newViewRect = CreateRect( viewRect );
            return GUI.BeginScrollView( newPosition, scrollPosition, newViewRect );
        }
        /// <summary>
        /// Same as above, plus flags that force the scrollbars to show.
        /// </summary>
        public static Vector2 BeginScrollView( Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical )
        {
            Rect newPosition = CreateRect( position );
            Rect newViewRect = CreateRect( viewRect );
            return GUI.BeginScrollView( newPosition, scrollPosition, newViewRect, alwaysShowHorizontal, alwaysShowVertical );
        }
        /// <summary>
        /// Must follow every BeginScrollView call in the same OnGUI pass.
        /// </summary>
        public static void EndScrollView()
        {
            GUI.EndScrollView();
        }
		
		
		
		
		
		

        /// <summary>
        /// Draws a framed box scaled like the other controls. Box returns nothing.
        /// </summary>
        public static void Box( Rect position, string text )
        {
            GUI.Box( CreateRect(position), text );
        }
        public static void Box( Rect position, Texture image )
        {
            GUI.Box( CreateRect(position), image );
        }
        public static void Box( Rect position, GUIContent content )
        {
            GUI.Box( CreateRect(position), content );
        }
        public static void Box( Rect position, string text, GUIStyle style )
        {
            GUI.Box( CreateRect(position), text, style );
        }
        public static void Box( Rect position, Texture image, GUIStyle style )
        {
            GUI.Box( CreateRect(position), image, style );
        }
        public static void Box( Rect position, GUIContent content, GUIStyle style )
        {
            GUI.Box( CreateRect(position), content, style );
        }
		
		
		
		
		
        /// <summary>
        /// Controls inside a group use coordinates relative to the group. Children drawn through
        /// this class are scaled by the same linear factors, so nested positions stay consistent.
        /// </summary>
        public static void BeginGroup( Rect position )
        {
            GUI.BeginGroup( CreateRect(position) );
        }
        public static void BeginGroup( Rect position, string text )
        {
            GUI.BeginGroup( CreateRect(position), text );
        }
        public static void BeginGroup( Rect position, Texture image )
        {
            GUI.BeginGroup( CreateRect(position), image );
        }
        public static void BeginGroup( Rect position, GUIContent content )
        {
            GUI.BeginGroup( CreateRect(position), content );
        }
        public static void BeginGroup( Rect position, GUIStyle style )
        {
            GUI.BeginGroup( CreateRect(position), style );
        }
        public static void BeginGroup( Rect position, string text, GUIStyle style )
        {
            GUI.BeginGroup( CreateRect(position), text, style );
        }
        public static void BeginGroup( Rect position, Texture image, GUIStyle style )
        {
            GUI.BeginGroup( CreateRect(position), image, style );
        }
        public static void BeginGroup( Rect position, GUIContent content, GUIStyle style )
        {
            GUI.BeginGroup( CreateRect(position), content, style );
        }
		
        /// <summary>
        /// Must pair with each BeginGroup in the same OnGUI pass.
        /// </summary>
        public static void EndGroup()
        {
            GUI.EndGroup();
        }
		
		
		
		
		
        /// <summary>
        /// GUI.Toggle returns the new state. Callers pass the previous state in as value and keep
        /// the result.
        /// </summary>
        public static bool Toggle( Rect rect, bool value, string text )
        {
            return GUI.Toggle( CreateRect(rect), value, text );
        }
        public static bool Toggle( Rect rect, bool value, Texture image )
        {
            return GUI.Toggle( CreateRect(rect), value, image );
        }
        public static bool Toggle( Rect rect, bool value, GUIContent content )
        {
            return GUI.Toggle( CreateRect(rect), value, content );
        }
        public static bool Toggle( Rect rect, bool value, string text, GUIStyle style )
        {
            return GUI.Toggle( CreateRect(rect), value, text, style );
        }
        public static bool Toggle( Rect rect, bool value, Texture image, GUIStyle style )
        {
            return GUI.Toggle( CreateRect(rect), value, image, style );
        }
        public static bool Toggle( Rect rect, bool value, GUIContent content, GUIStyle style )
        {
            return GUI.Toggle( CreateRect(rect), value, content, style );
        }
		
		
		
		
        /// <summary>
        /// Only the rectangle is scaled. value, leftValue and rightValue stay in the caller's own
        /// units, and the returned value lies between the two limits.
        /// </summary>
        public static float HorizontalSlider( Rect rect, float value, float leftValue, float rightValue )
        {
            return GUI.HorizontalSlider( CreateRect(rect), value, leftValue, rightValue );
        }
		
    }
}
