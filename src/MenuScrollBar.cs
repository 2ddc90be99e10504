/*
 * Keeps an NGUI scroll bar in step with a draggable camera. Each frame it measures the content
 * under the camera's bounds root and clamps the camera so the viewport stays over the content. It
 * then sets the bar's value from the camera's place in that range, and hides the bar when the
 * content fits. The viewport size is measured only once, in Start.
 */
using UnityEngine;

public class MenuScrollBar : MonoBehaviour
{
    [SerializeField]
    private UIScrollBar m_scrollBar;

    [SerializeField]
    private UIDraggableCamera m_draggableCamera;

    [SerializeField]
    private UIViewport m_viewPort;

    /// <summary>
    /// Only the size and extents of these bounds are read later.
    /// </summary>
    private Bounds m_viewPortBounds;

    void Start()
    {
        {
            // トップレフト、ボトムライト
            Vector3 tl = m_viewPort.topLeft.position;
            Vector3 br = m_viewPort.bottomRight.position;

            // 差分x,yを求める
            Vector3 difference = new Vector3(
                Mathf.Abs(br.x - tl.x),
                Mathf.Abs(br.y - tl.y),
                Mathf.Abs(br.z - tl.z)
                );

            // 中心を求める
            Vector3 viewportCenter = tl + (difference / 2);

            m_viewPortBounds = new Bounds(viewportCenter, difference);
        }
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    void Update()
    {
        // Directions other than horizontal and vertical leave both the bar and the camera
        // untouched.
        switch (m_scrollBar.direction)
        {
            case UIScrollBar.Direction.Horizontal:
            Update_Horizontal();
            break;
            case UIScrollBar.Direction.Vertical:
            Update_Vertical();
            break;
        }
    }

    /// <summary>
    /// スクロールバー表示非表示
    /// </summary>
    /// <param name="visible"></param>
    private void SetVisible(bool visible)
    {
        m_scrollBar.background.enabled = visible;
        m_scrollBar.foreground.enabled = visible;
    }

    /// <summary>
    /// 横スクロール用
    /// </summary>
    private void Update_Horizontal()
    {
        Bounds bounds = NGUIMath.CalculateAbsoluteWidgetBounds(m_draggableCamera.rootForBounds);

        float viewportWidth = m_viewPortBounds.size.x;
        float scrollWidth = bounds.size.x;
        Vector3 draggablePos = m_draggableCamera.transform.position;

        // The camera's allowed range is inset by half the viewport size, so each viewport edge
        // stays at or inside the content's edge.
        Vector3 boundsMin = bounds.center - bounds.extents + m_viewPortBounds.extents;
        Vector3 boundsMax = bounds.center + bounds.extents - m_viewPortBounds.extents;

        // For example, a boundsMin.x of 0, a boundsMax.x of 200 and a camera x of 50 give a bar
        // value of 0.25, clamped to the range 0 to 1.
        if (viewportWidth < scrollWidth)
        {
            SetVisible(true);

            // 現在の位置を全体の長さで割ってスクロールバーをセット
            float pos = (draggablePos - boundsMin).x / (boundsMax - boundsMin).x;
            pos = (pos < 0) ? 0 : pos;
            pos = (pos > 1) ? 1f : pos;

            m_scrollBar.scrollValue = pos;

            // x位置をMin,Max値のなかにおさめる。
            draggablePos.x = (draggablePos.x < boundsMin.x) ? boundsMin.x : draggablePos.x;
            draggablePos.x = (draggablePos.x > boundsMax.x) ? boundsMax.x : draggablePos.x;
        }
        else
        {
            SetVisible(false);

            // When the content fits, the camera is pinned to the left end of the range.
            draggablePos.x = boundsMin.x;
        }

        // The clamped position is written back every frame, so a drag past either end is pulled
        // back.
        m_draggableCamera.transform.position = draggablePos;
    }

    /// <summary>
    /// 縦スクロール用
    /// </summary>
    private void Update_Vertical()
    {
        Bounds bounds = NGUIMath.CalculateAbsoluteWidgetBounds(m_draggableCamera.rootForBounds);

        float viewportHeight = m_viewPortBounds.size.y;
        float scrollHeight = bounds.size.y;
        Vector3 draggablePos = m_draggableCamera.transform.position;

        Vector3 boundsMax = bounds.center + bounds.extents - m_viewPortBounds.extents;
        Vector3 boundsMin = bounds.center - bounds.extents + m_viewPortBounds.extents;

        if (viewportHeight < scrollHeight)
        {
            SetVisible(true);

            // Measured from the top end, so the bar reads 0 with the camera at the top and 1 at
            // the bottom.
            float pos = (draggablePos - boundsMax).y / (boundsMin - boundsMax).y;
            pos = (pos < 0) ? 0 : pos;
            pos = (pos > 1) ? 1f : pos;

            m_scrollBar.scrollValue = pos;

            // y位置をMin,Max値のなかにおさめる。
            draggablePos.y = (draggablePos.y > boundsMax.y) ? boundsMax.y : draggablePos.y;
            draggablePos.y = (draggablePos.y < boundsMin.y) ? boundsMin.y : draggablePos.y;
        }
        else
        {
            SetVisible(false);
            // When the content fits, the camera is pinned to the top end of the range.
            draggablePos.y = boundsMax.y;
        }

        m_draggableCamera.transform.position = draggablePos;
    }
}
