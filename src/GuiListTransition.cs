/// <summary>
/// Plays an entrance animation on a scrolling grid list each time the OnPanelResetPosition event
/// arrives. StartTransition pushes the draggable panel down by the clip height and sets a low alpha
/// and a tall cell height. UpdateTransition then eases the panel back up each frame while raising
/// alpha to 1 and shrinking cells to their designed height. Start caches the components and target
/// values, so the event must not arrive before Start has run. A finished event is raised only when
/// the ease completes; disabling the component snaps it to the end state without that event.
/// </summary>
public class GuiListTransition : UnityEngine.MonoBehaviour
{
    [UnityEngine.SerializeField]
    private float m_timeToTransition = 1f;
    [UnityEngine.SerializeField]
    private float m_startCellHeight = 1000f;
    [UnityEngine.SerializeField]
    private float m_startAlpha = 0.5f;

    private UIPanel m_uiPanel;
    private UIGrid m_uiGrid;
    private UIDraggablePanel m_uiDragPanel;

    private bool m_inTransition = false;
    private float m_totalTime = 0f;
    private float m_targetOffsetY;
    private float m_totalOffsetY = 0f;
    private float m_targetCellHeight;

    //------------------------------------------------------------------
    private void Start()
    {
        m_uiPanel = GetComponent<UIPanel>();
        m_uiGrid = GetComponentInChildren<UIGrid>();
        m_uiDragPanel = GetComponentInChildren<UIDraggablePanel>();

        // The target offset is the clip rectangle's height. It is read once, so later panel
        // resizes are not picked up.
        m_targetOffsetY = m_uiPanel.clipRange.w;
        m_targetCellHeight = m_uiGrid.cellHeight;
    }

    //------------------------------------------------------------------
    private void OnEnable()
    {
        EventDispatch.RegisterInterest("OnPanelResetPosition", this);
    }

    //------------------------------------------------------------------
    private void OnDisable()
    {
        EventDispatch.UnregisterInterest("OnPanelResetPosition", this);
        // Disabling mid-animation leaves the list at full alpha and normal cell height rather than
        // half faded, and no finished event is raised.
        EndTransition();
    }

    //------------------------------------------------------------------
    private void Update()
    {
        UpdateTransition();
    }

    //------------------------------------------------------------------
    private void Event_OnPanelResetPosition()
    {
        StartTransition();
    }

    //------------------------------------------------------------------
    private void StartTransition()
    {
        // Any running transition is ended first, so a repeated reset starts from the final layout
        // instead of stacking offsets.
        EndTransition();

        // This moves the list down by the whole clip height, and UpdateTransition moves it back up
        // by that total.
        m_uiDragPanel.MoveRelative(new UnityEngine.Vector3(0f, -m_targetOffsetY, 0f));

        m_uiGrid.cellHeight = m_startCellHeight;
        m_uiPanel.alpha = m_startAlpha;

        m_totalOffsetY = 0;
        m_totalTime = 0;
        m_inTransition = true;
    }

    //------------------------------------------------------------------
    private void UpdateTransition()
    {
        if (m_inTransition)
        {
            m_totalTime += UnityEngine.Time.deltaTime;

            // This is progress clamped to 1. With m_timeToTransition 1 and 0.25 s elapsed, it is
            // 0.25.
            float iValue = UnityEngine.Mathf.Min((m_totalTime / m_timeToTransition), 1f);
            float iTargetOffset = EaseInOutExpo(0f, m_targetOffsetY, iValue);
            // MoveRelative is cumulative, so only the change since the last frame is applied. With
            // a clip height of 640 and progress 0.25, the eased target is 640/64 = 10.
            float iOffset = iTargetOffset - m_totalOffsetY;

            m_uiDragPanel.MoveRelative(new UnityEngine.Vector3(0f, iOffset, 0f));

            if (iValue < 1f)
            {
                m_totalOffsetY += iOffset;
                m_uiPanel.alpha = EaseInOutExpo(m_startAlpha, 1f, iValue);
                m_uiGrid.cellHeight = EaseInOutExpo(m_startCellHeight, m_targetCellHeight, iValue);
            }
            else
            {
                // This runs before the event, so listeners see the exact final alpha and cell
                // height.
                EndTransition();

                EventDispatch.GenerateEvent("OnListTransitionFinished");
            }

            // Re-lays out the grid every frame so the changed cellHeight takes effect.
            m_uiGrid.repositionNow = true;
        }
    }

    //------------------------------------------------------------------
    private void EndTransition()
    {
        if (m_inTransition)
        {
            m_totalOffsetY = m_targetOffsetY;
            m_uiPanel.alpha = 1f;
            m_uiGrid.cellHeight = m_targetCellHeight;

            m_uiDragPanel.ResetPosition();
            m_inTransition = false;
        }
    }

    //------------------------------------------------------------------
    private float EaseInOutExpo(float start, float end, float value)
    {
        // The curve is an exponential ease-in for the first half and a mirrored ease-out for the
        // second, meeting at start plus half the range when value is 0.5.
        value *= 2f;
        end -= start;
        if (value < 1)
        {
            return (end / 2f * UnityEngine.Mathf.Pow(2f, 10f * (value - 1f))) + start;
        }
        value--;
        return (end / 2f * (-UnityEngine.Mathf.Pow(2f, -10f * value) + 2)) + start;
    }
}
