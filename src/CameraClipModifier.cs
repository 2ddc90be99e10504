using UnityEngine;

/// <summary>
/// Clip modifier
/// </summary>
public class CameraClipModifier : MonoBehaviour 
{
	/// <summary>
	/// Serialized, so a value set in the Inspector replaces the 70 default.
	/// </summary>
	[SerializeField] float m_farClipPlane = 70.0f; //!< The far clipping plane

	void Start()
	{
	}
}
