public class GuiButtonBlocker : UnityEngine.MonoBehaviour
{
    public bool Blocked
    {
        get { return m_blocked; }
        set { m_blocked = value; }
    }

    /// <summary>
    /// Serialized so the blocked state can be set in the Inspector.
    /// </summary>
    [UnityEngine.SerializeField]
    private bool m_blocked;
}
