// Replacement of the UI library's UIDragCamera: passes the drags the object gets to its draggable
// camera.
using UnityEngine;

public class UIDragCamera : MonoBehaviour
{
	public UIDraggableCamera draggableCamera;

	private void OnDrag( Vector2 delta )
	{
		if ( enabled && draggableCamera != null )
		{
			draggableCamera.Drag( delta );
		}
	}
}
