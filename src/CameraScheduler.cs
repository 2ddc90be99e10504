using UnityEngine;

/// <summary>
/// Controls which camera is enabled based off the current state.
/// </summary>
public class CameraScheduler : MonoBehaviour 
{
	/// <summary>
	/// Links the main game camera to its Unity Camera component; both stay null until
	/// StoreGameCameras runs.
	/// </summary>
	struct CameraPair {
        public UnityEngine.Camera m_unityCamera;
        public CameraType m_gameCamera;
    }
    private CameraPair m_mainCamera;
    private CameraType m_initialCamera; // Camera to start the scene with

    private static CameraScheduler s_scheduler = null;
    private static CameraType s_pendingCamera = null; // Request made before any scheduler started

    /// <summary>
    /// Sets the main camera's current camera
    /// </summary>
    /// <param name="newCamera">The new Camera</param>
    /// <param name="transitionTime">The transition time</param>
    public static void SetActiveCamera(CameraType newCamera, float transitionTime)
    {
        // Until Start has stored the main camera, m_gameCamera is null and the request is cached;
        // a later request overwrites an earlier one, and Start applies it with no transition.
        if (s_scheduler == null)
        {
            s_pendingCamera = newCamera;
            return;
        }
        CameraPair camera = s_scheduler.m_mainCamera;

        // Are we set up yet?
        if (camera.m_gameCamera == null)
        {
            // Cache the camera until it's needed
            s_scheduler.m_initialCamera = newCamera;
            return;
        }
        CameraTypeMain mainCamera = (CameraTypeMain)camera.m_gameCamera;
        mainCamera.SetCamera(newCamera, transitionTime);   
    }

    /// <summary>
    /// Returns the main camera
    /// </summary>
    /// <returns>The main camera</returns>
    public static CameraTypeMain GetMainCamera()
    {
        if (s_scheduler == null) {
            return null;
        }
        return s_scheduler.m_mainCamera.m_gameCamera as CameraTypeMain;
    }

    void Start() 
	{
        m_mainCamera.m_unityCamera = null;
        m_mainCamera.m_gameCamera = null;
        // Set before SetActiveCamera below, which reads the cached request through this static.
        s_scheduler = this;
		StoreGameCameras();
        if (s_pendingCamera != null)
        {
            m_initialCamera = s_pendingCamera;
            s_pendingCamera = null;
        }
        if (m_initialCamera != null)
        {
            SetActiveCamera(m_initialCamera, 0.0f);
            // Cleared so the cached request is applied only once.
            m_initialCamera = null;
        }
	}

    /// <summary>
    /// Stores the game camera
    /// </summary>
	void StoreGameCameras()
	{
        if (m_mainCamera.m_gameCamera != null)
        {
            // We're fine
            return;
        }

        m_mainCamera.m_gameCamera = FindObjectOfType(typeof(CameraTypeMain)) as CameraType;
        m_mainCamera.m_unityCamera = m_mainCamera.m_gameCamera.GetComponent<UnityEngine.Camera>();

        m_mainCamera.m_unityCamera.enabled = false;
        m_mainCamera.m_unityCamera.enabled = true;
	}
}
