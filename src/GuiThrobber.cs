/// <summary>
/// A loading throbber. SetActive switches the component and all listed sprites together. While it
/// is enabled, Update loops a timer over m_sequenceTime and fades each animated sprite from full to
/// clear every cycle. Each sprite is phase-shifted by its index, so the fade travels around the
/// set. OnEnable restarts the cycle.
/// </summary>
public class GuiThrobber : UnityEngine.MonoBehaviour
{
    [UnityEngine.SerializeField]
    private UIWidget[] m_staticSprites;
    [UnityEngine.SerializeField]
    private UIWidget[] m_animatedSprites;
    [UnityEngine.SerializeField]
    private float m_sequenceTime = 1f;

    private float m_timer = 0f;

    //------------------------------------------------------------------
    private void Start()
    {
    }

    //------------------------------------------------------------------
    private void OnEnable()
    {
        m_timer = 0f;
    }

    //------------------------------------------------------------------
    public void SetActive(bool active)
    {
        // Does nothing when the state already matches, so repeated calls don't touch the sprites.
        if (enabled != active)
        {
            enabled = active;
            for (int i = 0; i < m_staticSprites.Length; ++i)
            {
                m_staticSprites[i].enabled = active;
            }
            for (int i = 0; i < m_animatedSprites.Length; ++i)
            {
                m_animatedSprites[i].enabled = active;
            }
        }
    }

    //------------------------------------------------------------------
    private void Update()
    {
        // A zero or negative sequence time freezes the alphas and keeps the wrap loop and the
        // division below from running.
        if (m_sequenceTime > 0f)
        {
            m_timer += UnityEngine.Time.deltaTime;
            // Wraps the timer into the range up to m_sequenceTime. A long frame may wrap more than
            // once.
            while (m_timer > m_sequenceTime)
            {
                m_timer -= m_sequenceTime;
            }

            for (int i = 0; i < m_animatedSprites.Length; ++i)
            {
                UnityEngine.Color iCol = m_animatedSprites[i].color;
                float iAlpha = 1f - (m_timer / m_sequenceTime);
                // Example with 4 sprites at 0.25 of a cycle: the base alpha is 0.75, sprite 1 gets
                // 1.0 (kept), and sprite 2 gets 1.25, which wraps to 0.25.
                iAlpha += (float)i / (float)(m_animatedSprites.Length);
                while (iAlpha > 1f)
                {
                    --iAlpha;
                }
                iCol.a = iAlpha;
                m_animatedSprites[i].color = iCol;
            }
        }
    }
}
