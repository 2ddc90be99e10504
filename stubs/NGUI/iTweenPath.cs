// Replacement of the path component of the iTween animation plug-in: the project only holds a
// reference to one.
using UnityEngine;

public class iTweenPath : MonoBehaviour
{
}
