public class GuiButtonBlocker : UnityEngine.MonoBehaviour
{
    public bool Blocked
    {
        get { return m_blocked; }
        set
        {
            m_blocked = value;
            // A blocked button takes no taps: its messages are turned off.
            foreach (UIButtonMessage message in GetComponents<UIButtonMessage>())
            {
                message.enabled = !value;
            }
        }
    }

    /// <summary>
    /// Serialized so the blocked state can be set in the Inspector.
    /// </summary>
    [UnityEngine.SerializeField]
    private bool m_blocked;
}
