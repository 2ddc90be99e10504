// Replacement of the UI library's UIDraggablePanel: a panel whose content moves within the clip area
// of its UIPanel. The content is measured when the position is reset or the scroll bars are updated.
// The Player makes no drags.
using UnityEngine;

public class UIDraggablePanel : MonoBehaviour
{
	private Bounds m_bounds;

	/// <summary>Moves the content by relative while its clip area stays where it is on the screen.</summary>
	public void MoveRelative( Vector3 relative )
	{
		transform.localPosition += relative;
		UIPanel panel = GetComponent<UIPanel>();
		if ( panel != null )
		{
			Vector4 clip = panel.clipRange;
			panel.clipRange = new Vector4( clip.x - relative.x, clip.y - relative.y, clip.z, clip.w );
		}
	}

	/// <summary>Measures the content and moves its top-left corner to the clip area's.</summary>
	public void ResetPosition()
	{
		UpdateScrollbars( true );
		Vector3 clipMin;
		Vector3 clipMax;
		ClipArea( out clipMin, out clipMax );
		Vector3 move = new Vector3( clipMin.x - m_bounds.min.x, clipMax.y - m_bounds.max.y, 0f );
		MoveRelative( move );
		m_bounds.center += move;
	}

	/// <summary>The panel draws no scroll bars here; it measures its content again when asked.</summary>
	public void UpdateScrollbars( bool recalculateBounds )
	{
		if ( recalculateBounds )
		{
			m_bounds = NGUIMath.CalculateAbsoluteWidgetBounds( transform );
		}
	}

	private void ClipArea( out Vector3 min, out Vector3 max )
	{
		UIPanel panel = GetComponent<UIPanel>();
		Vector4 clip = panel != null ? panel.clipRange : new Vector4();
		Vector3 centre = transform.position + new Vector3( clip.x, clip.y, 0f );
		Vector3 half = new Vector3( clip.z, clip.w, 0f ) * 0.5f;
		min = centre - half;
		max = centre + half;
	}
}
