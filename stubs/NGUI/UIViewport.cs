// Replacement of the UI library's UIViewport: the two corners of the screen area a camera shows.
using UnityEngine;

public class UIViewport : MonoBehaviour
{
	public Transform topLeft;
	public Transform bottomRight;
}
