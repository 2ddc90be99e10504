// Replacement of the UI library's UIDragPanelContents: marks an object whose drags would move the
// draggable panel it sits in. The Player makes no drags.
using UnityEngine;

public class UIDragPanelContents : MonoBehaviour
{
}
