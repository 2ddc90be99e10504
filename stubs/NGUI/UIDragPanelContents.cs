// Replacement of the UI library's UIDragPanelContents: passes the drags the object gets to the
// draggable panel it sits in.
using UnityEngine;

public class UIDragPanelContents : MonoBehaviour
{
	private void OnDrag( Vector2 delta )
	{
		UIDraggablePanel panel = NGUITools.FindInParents<UIDraggablePanel>( gameObject );
		if ( enabled && panel != null )
		{
			panel.Drag( delta );
		}
	}
}
