using UnityEngine;

/// <summary>
/// Holds stuffs about the camera
/// </summary>
public class CameraProperties : MonoBehaviour 
{
	/// <summary>
	/// Serialized, so a value set in the Inspector replaces the 75 default; the FOV setter writes
	/// this same field.
	/// </summary>
	[SerializeField] private float m_fov   = 75.0f; //!< Camera FOV
	
	/// <summary>
    /// Getter for the Camera's FOV
    /// </summary>
    /// <returns>
    /// The camera's FOV
    /// </returns>
    public float FOV{
        get{ return m_fov; }
        set{ m_fov = value; }
    }
}
