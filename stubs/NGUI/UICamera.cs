// Replacement of the UI library's UICamera: the camera that takes the player's touches for the UI.
// Here the Player delivers them (its click command).
using UnityEngine;

public class UICamera : MonoBehaviour
{
}
