// Replacement of the UI library's NGUIMath: the box that a tree's widgets cover, and the offset that
// keeps one rectangle within another. A widget covers its transform's scale around its position.
using UnityEngine;

public static class NGUIMath
{
	/// <summary>The world box of the active widgets under trans (itself included); empty at trans when none.</summary>
	public static Bounds CalculateAbsoluteWidgetBounds( Transform trans )
	{
		UIWidget[] widgets = trans.GetComponentsInChildren<UIWidget>();
		if ( widgets.Length == 0 )
		{
			return new Bounds( trans.position, Vector3.zero );
		}
		Bounds bounds = new Bounds( widgets[0].transform.position, Vector3.zero );
		foreach ( UIWidget widget in widgets )
		{
			Vector3 half = widget.transform.localScale * 0.5f;
			Vector3 centre = widget.transform.position;
			bounds.Encapsulate( new Vector3( centre.x - half.x, centre.y - half.y, centre.z ) );
			bounds.Encapsulate( new Vector3( centre.x + half.x, centre.y + half.y, centre.z ) );
		}
		return bounds;
	}

	/// <summary>
	/// The offset that moves the rectangle (minRect, maxRect) within the area (minArea, maxArea); on an
	/// axis where the rectangle is the larger, it moves it to cover the area instead.
	/// </summary>
	public static Vector3 ConstrainRect( Vector2 minRect, Vector2 maxRect, Vector2 minArea, Vector2 maxArea )
	{
		return new Vector3( ConstrainAxis( minRect.x, maxRect.x, minArea.x, maxArea.x ), ConstrainAxis( minRect.y, maxRect.y, minArea.y, maxArea.y ), 0f );
	}

	private static float ConstrainAxis( float minRect, float maxRect, float minArea, float maxArea )
	{
		bool covers = maxRect - minRect > maxArea - minArea;
		if ( covers ? minRect > minArea : minRect < minArea )
		{
			return minArea - minRect;
		}
		if ( covers ? maxRect < maxArea : maxRect > maxArea )
		{
			return maxArea - maxRect;
		}
		return 0f;
	}
}
