// Replacement of the UI library's UIDragCamera: names the draggable camera that the object's drags
// move. The Player makes no drags.
using UnityEngine;

public class UIDragCamera : MonoBehaviour
{
	public UIDraggableCamera draggableCamera;
}
