using UnityEngine;

/// <summary>
/// Marks the camera that looks at the menu; MenuStack keeps it beside its pages.
/// </summary>
public class MenuCamera : MonoBehaviour
{
}
