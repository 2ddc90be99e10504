/*
 * Declares static entry points for drawing debug text at each screen corner, at a free x and y
 * position, or after a set base position, each taking a string and an optional params list of
 * colors.
 */
using UnityEngine;

namespace Belletra
{
    public class DebugFont
    {
        public DebugFont()
        {

        }

        // 右上に表示
        public static void DrawUR(string str, params Color[] color )
        {
        }

        // 左上に表示
        public static void DrawUL(string str, params Color[] color )
        {
        }

        // 右下に表示
        public static void DrawLR(string str, params Color[] color )
        {
        }

        // 左下に表示
        public static void DrawLL(string str, params Color[] color )
        {
        }

        public static void DrawFree( float x,float y, string str, params Color[] color )
        {
        }

        public static void SetBasePosition(float x, float y)
        {
        }

        public static void DrawNext( string str, params Color[] color )
        {
        }
    }
}
