// Replacement of the UI library's UIDraggableCamera, with the project's edge events: a camera over
// the widgets under rootForBounds, which it measures and keeps its view (the corners of its
// UIViewport, a point without one) within. The Player makes no drags, so the edge events
// (watchReachEdge, reachEdgeEvent, loopY) are only held.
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
