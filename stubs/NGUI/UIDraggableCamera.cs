// Replacement of the UI library's UIDraggableCamera, with the project's edge events: a camera that
// drags (UIDragCamera) move over the widgets under rootForBounds, kept so that its view (the
// corners of its UIViewport, a point without one) stays within them. While watchReachEdge is set, a
// drag that meets the top or bottom calls reachEdgeEvent; a handler that moved the list sets loopY,
// and the camera then measures the list again.
using System;
using UnityEngine;

public class UIDraggableCamera : MonoBehaviour
{
	public enum emReachType
	{
		Top,
		Bottom,
	}

	public Transform rootForBounds;
	public bool watchReachEdge;
	public bool loopY;
	public Action<emReachType> reachEdgeEvent;

	private Bounds m_bounds;

	public Camera camera
	{
		get { return GetComponent<Camera>(); }
	}

	private void Start()
	{
		UpdateWidgetBounds();
	}

	public void UpdateWidgetBounds()
	{
		m_bounds = rootForBounds != null ? NGUIMath.CalculateAbsoluteWidgetBounds( rootForBounds ) : new Bounds( transform.position, Vector3.zero );
	}

	/// <summary>Measures the list again and brings the view back within it.</summary>
	public void Reset()
	{
		UpdateWidgetBounds();
		transform.position += ConstrainOffset();
	}

	/// <summary>Drags the content by delta: the camera moves the other way.</summary>
	public void Drag( Vector2 delta )
	{
		transform.position -= new Vector3( delta.x, delta.y, 0f );
		Vector3 offset = ConstrainOffset();
		if ( watchReachEdge && reachEdgeEvent != null && offset.y != 0f )
		{
			loopY = false;
			reachEdgeEvent( offset.y < 0f ? emReachType.Top : emReachType.Bottom );
			if ( loopY )
			{
				UpdateWidgetBounds();
				offset = ConstrainOffset();
			}
		}
		transform.position += offset;
	}

	/// <summary>How far the camera must move for its view to lie within the content.</summary>
	private Vector3 ConstrainOffset()
	{
		UIViewport viewport = GetComponent<UIViewport>();
		Vector3 half = Vector3.zero;
		if ( viewport != null && viewport.topLeft != null && viewport.bottomRight != null )
		{
			Vector3 span = viewport.bottomRight.position - viewport.topLeft.position;
			half = new Vector3( Math.Abs( span.x ), Math.Abs( span.y ), 0f ) * 0.5f;
		}
		Vector3 centre = transform.position;
		Vector3 min = m_bounds.min;
		Vector3 max = m_bounds.max;
		Vector3 contentMove = NGUIMath.ConstrainRect( new Vector2( min.x, min.y ), new Vector2( max.x, max.y ),
			new Vector2( centre.x - half.x, centre.y - half.y ), new Vector2( centre.x + half.x, centre.y + half.y ) );
		return Vector3.zero - contentMove;
	}
}
