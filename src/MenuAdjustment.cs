/*
 * Scales this GameObject from its starting scale so the menu keeps a consistent visible area
 * across screen sizes. Start captures the base scale and root height, and Resize runs only when
 * the StartGameState event arrives. Resize needs a root and a positive m_manualWidth.
 */
using UnityEngine;

/// <summary>どんな解像度で見ても同じ面積がメニューの座標系に表示されるように調整する</summary>
public class MenuAdjustment : MonoBehaviour
{
  [SerializeField]
  private UIRoot m_root;
  [SerializeField]
  private int    m_manualWidth = 1280;
  [SerializeField]
  private int    m_manualHeight = 1600;

  private Vector3 m_baseScale;
  private int m_rootHeight;


  void Start ()
  {
    m_baseScale = this.gameObject.transform.localScale;

    m_rootHeight = (null != m_root) ? m_root.manualHeight : 0;
    EventDispatch.RegisterInterest("StartGameState", this);
  }


  void Update ()
  {
  }

  public void Resize()
  {
    if ((null == m_root) || (0 >= m_manualWidth))
    {
      return;
    }

    // Example with root height 2000 on a 2048x1536 screen: rate 1.302, x 2666, xScale 2.08, which
    // is capped at 2000/1600 = 1.25. Any result below 1 is raised to 1.
    float rate = (float)m_rootHeight / Screen.height;
    float x = rate * Screen.width;
    float xScale = x / m_manualWidth;
    if (1f > xScale)
    {
      xScale = 1f;
    }
    else if (xScale > ((float)m_rootHeight / m_manualHeight))
    {
      xScale = (float)m_rootHeight / m_manualHeight;
    }

    this.gameObject.transform.localScale = m_baseScale * xScale;
  }


  //-------------------------------------------------
  //イベント
  //-------------------------------------------------
  void Event_StartGameState (GameState.Mode state)
  {
    Resize();
  }
}
