/*
 * Spins the object about Z at a fixed −60 degrees per second, using IndependantTimeDelta.Delta
 * unless m_ignoreTimeScale is cleared.
 */
using UnityEngine;

public class MenuSpriteRotateNegative : MonoBehaviour
{
    public bool m_ignoreTimeScale = true;

    public void Update()
    {
        Spin();
    }

    private void Spin()
    {
        float deltaTime = m_ignoreTimeScale ? IndependantTimeDelta.Delta : Time.deltaTime;

        transform.Rotate(0, 0, -60.0f * deltaTime);
    }
}
