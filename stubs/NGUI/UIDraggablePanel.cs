// Replacement of the UI library's UIDraggablePanel: a panel whose content drags would move. The
// Player makes no drags, and the project only holds references to one.
using UnityEngine;

public class UIDraggablePanel : MonoBehaviour
{
}
