/*
 * Base for the test boot screens: IMGUI layout helpers, a busy flag, and a mode kept in one static
 * field, so every subclass and instance sees the same mode.
 */
using UnityEngine;
using Belletra;

public class TestBoot_TestBase : MonoBehaviour
{
    protected enum Mode
    {
        None,
        DebugRequest,
        GameSetting,
        MenuTest,
        GameObjectSetting,
    }

    static Mode sMode = Mode.None;
    protected static void SetMode( Mode mode )     { sMode = mode; }
    protected static void ResetMode()              { sMode = Mode.None; }
    /// <summary>
    /// True only when some mode other than the given one is active; None never counts as other.
    /// </summary>
    protected static bool IsOtherMode( Mode mode ) { return sMode != mode && sMode != Mode.None; }

    protected const float mButtonWidth  = 300f;
    protected const float mButtonHeight = 50f;
    protected const float mButtonXSpan  = 305f;
    protected const float mButtonYSpan  = 55f;

    protected const float mTextWidth  = 900f;
    protected const float mTextHeight = 50f;
    protected const float mTextXSpan  = 905f;
    protected const float mTextYSpan  = 55f;

    /// <summary>
    /// Columns and rows start 10 px in and step by the span: ButtonRect(1, 2) gives x 315, y 120,
    /// size 300 by 50.
    /// </summary>
    protected float ButtonX( int x )
    {
        return 10f + x * mButtonXSpan;
    }

    protected float ButtonY( int y )
    {
        return 10f + y * mButtonYSpan;
    }

    protected Rect ButtonRect( int x, int y )
    {
        return new Rect( ButtonX( x ), ButtonY( y ), mButtonWidth, mButtonHeight );
    }

    protected float TextX( int x )
    {
        return 10f + x * mTextXSpan;
    }

    protected float TextY( int y )
    {
        return 10f + y * mTextYSpan;
    }

    protected Rect TextRect( int x, int y )
    {
        return new Rect( TextX( x ), TextY( y ), mTextWidth, mButtonHeight );
    }

    public bool IsExecuting { get; protected set; }
}
