/*
 * Each time the object is enabled, its local position is reset to the one recorded in Awake.
 */
using UnityEngine;

public class CameraInitialize : MonoBehaviour
{
    private Vector3 m_basePos;

    void Awake()
    {
        m_basePos = gameObject.transform.localPosition;
    }

    void OnEnable()
    {
        gameObject.transform.localPosition = m_basePos;
    }
}
