using UnityEngine;

/// <summary>
/// Stand-in for the runner's enemy sound effects (the runner is not in this repository): the
/// sounds an enemy or obstacle makes, played by its own controller.
/// </summary>
public class EnemySFXController : MonoBehaviour
{
}
