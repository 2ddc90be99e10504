/*
 * Serialized settings for one loading screen: its order position, how long it is shown (default
 * 1.0) and how long its transition takes (default 0.5), exposed through read-only properties.
 */
using UnityEngine;

public class LoadingScreenProperties : MonoBehaviour
{
    [SerializeField]
    public int m_screenOrder;
    [SerializeField]
    public float m_displayTime = 1.0f;
    [SerializeField]
    public float m_transitionTime = 0.5f;

    public int ScreenOrder
    {
	    get { return m_screenOrder; }
    }
    public float DisplayTime
    {
	    get { return m_displayTime; }
    }
    public float TransitionTime
    {
	    get { return m_transitionTime; }
    }
}
