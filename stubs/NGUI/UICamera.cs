// Replacement of the UI library's UICamera: the camera that takes the player's touches for the UI.
// Here the Player delivers them (its click command); no pointer hovers over an object.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public static bool IsHighlighted( GameObject go )
	{
		return false;
	}
}
