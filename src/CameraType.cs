using UnityEngine;

public class CameraType : MonoBehaviour
{
    /// <summary>
    /// Position that the camera should cache for the end of the current frame.
    /// </summary>
    public Vector3 CachedLookAt {
        get; set;
    }
    
    /// <summary>
    /// Activation is handed to the scheduler, which receives this camera and the transition time.
    /// </summary>
    public virtual void SetActive(float transitionTime) {
        CameraScheduler.SetActiveCamera(this, transitionTime);
        return;
    }

    public virtual bool EnableSmoothing {
        get { return true; }
    }
}
