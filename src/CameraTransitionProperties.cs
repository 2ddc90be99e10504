/*
 * Holds an inspector-set iTweenPath and the seconds a camera transition along it takes, default 3,
 * and exposes both read-only.
 */
using UnityEngine;

public class CameraTransitionProperties : MonoBehaviour
{
    [SerializeField]
    private iTweenPath m_transitionPath = null;
    
    [SerializeField]
    private float m_transitionTime = 3.0f; // Time in seconds to transition path
    
    public iTweenPath TransitionPath
    {
        get { return m_transitionPath; }
    }
    
    public float TransitionTime
    {
        get { return m_transitionTime; }
    }

}
