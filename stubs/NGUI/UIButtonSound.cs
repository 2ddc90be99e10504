// Replacement of the UI library's UIButtonSound: the sound a button plays when clicked. The engine
// stand-in has no audio, so it plays nothing.
using UnityEngine;

public class UIButtonSound : MonoBehaviour
{
}
