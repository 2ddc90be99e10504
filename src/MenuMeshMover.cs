/*
 * Moves the object by m_activePosition from its local base position while enabled, and puts it
 * back at that base position when disabled.
 */
using UnityEngine;

public class MenuMeshMover : MonoBehaviour
{
    [SerializeField] private Vector3 m_activePosition = new Vector3(0, 0, 0);

    private Vector3 m_basePosition;
    private bool m_positionCached = false;

    private void OnEnable()
    {
        if (!m_positionCached)
        {
            // Read before the offset is added, so OnDisable puts the object back where it started.
            m_basePosition = transform.localPosition;
        }

        transform.localPosition = m_basePosition + m_activePosition;
    }

    private void OnDisable()
    {
        transform.localPosition = m_basePosition;
    }
}
