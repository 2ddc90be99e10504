using UnityEngine;

// This script just spins the object it is attached to around on the
// Z axis.
public class MenuSpriteRotate : MonoBehaviour
{
    public bool m_reverseRotation = false;
    public float m_rotationSpeed = 60.0f;
    public bool m_ignoreTimeScale = true;

    public void Update()
    {
        Spin();
    }

    private void Spin()
    {
        float rotSpeed = m_reverseRotation ? -m_rotationSpeed : m_rotationSpeed;
        // Time.deltaTime follows Time.timeScale, so with m_ignoreTimeScale off a timeScale of zero
        // stops the spin.
        float deltaTime = m_ignoreTimeScale ? IndependantTimeDelta.Delta : Time.deltaTime;

        // Degrees per second: 60 is one turn every 6 seconds.
        transform.Rotate(0, 0, rotSpeed * deltaTime);
    }
}
