using UnityEngine;

/// <summary>
/// Stand-in for the runner's main camera (the runner is not in this repository): the game's one
/// drawing camera, which follows the camera type set on it, moving from where it was to it over
/// the transition time.
/// </summary>
public class CameraTypeMain : CameraType
{
	private CameraType m_currentCamera = null;
	private Vector3 m_fromPosition;
	private float m_transitionTime;
	private float m_transitionTimer;

	public void SetCamera(CameraType newCamera, float transitionTime)
	{
		m_currentCamera = newCamera;
		m_fromPosition = transform.position;
		m_transitionTime = transitionTime;
		m_transitionTimer = 0.0f;
	}

	void LateUpdate()
	{
		if (m_currentCamera == null || m_currentCamera == this)
		{
			return;
		}
		m_transitionTimer += Time.deltaTime;
		float t = (m_transitionTime > 0.0f) ? Mathf.Clamp(m_transitionTimer / m_transitionTime, 0.0f, 1.0f) : 1.0f;
		Transform target = m_currentCamera.transform;
		transform.position = Vector3.Lerp(m_fromPosition, target.position, t);
		transform.rotation = target.rotation;
		CachedLookAt = m_currentCamera.CachedLookAt;
	}
}
