/*
 * Shows a price with a currency icon. When the cost is zero or less, a free label takes the place
 * of the number. The enabled property shows or hides the whole game object.
 */
using UnityEngine;

public class MenuCost : MonoBehaviour
{
    public enum Type
    {
        None,
        Ring,
        RSR,
    }

    [SerializeField]
    private UILabel m_costLabel;

    [SerializeField]
    private UILabel m_freeLabel;

    [SerializeField]
    private UISprite m_ringImage;

    [SerializeField]
    private UISprite m_rsrImage;

    /// <summary>
    /// Maps to the game object's active state, not the component's.
    /// </summary>
    public bool enabled
    {
        get { return gameObject.active; }
        set { gameObject.SetActive(value); }
    }

    /// <summary>
    /// コスト、種類指定
    /// </summary>
    /// <param name="cost"></param>
    public void SetContent(int cost, MenuCost.Type type)
    {
        // The labels are set first. A free item also hides both icons whatever type is given, so
        // SetContent(0, Ring) shows only the free label.
        SetCost(cost);

        if (0 < cost)
            SetType(type);
        else
            SetType(MenuCost.Type.None);
    }

    /// <summary>
    /// 金額セットのみ
    /// </summary>
    /// <param name="cost"></param>
    public void SetCost(int cost)
    {
        // A positive cost shows the number and hides the free label; otherwise the reverse. Labels
        // that are not assigned are skipped.
        if (0 < cost)
        {
            if (null != m_freeLabel)
                m_freeLabel.enabled = false;

            if (null != m_costLabel)
            {
                m_costLabel.text = cost.ToString();
                m_costLabel.enabled = true;
            }
        }
        else
        {
            if (null != m_freeLabel)
                m_freeLabel.enabled = true;

            if (null != m_costLabel)
                m_costLabel.enabled = false;
        }
    }

    /// <summary>
    /// タイプのみ
    /// </summary>
    /// <param name="type"></param>
    public void SetType(MenuCost.Type type)
    {
        // Each type shows at most one icon: Ring or RSR shows its own, and None hides both. Any
        // other value changes nothing.
        switch (type)
        {
            case MenuCost.Type.None:
            {
                if (null != m_ringImage)
                    m_ringImage.enabled = false;

                if (null != m_rsrImage)
                    m_rsrImage.enabled = false;
            }
            break;

            case MenuCost.Type.Ring:
            {
                if (null != m_ringImage)
                    m_ringImage.enabled = true;

                if (null != m_rsrImage)
                    m_rsrImage.enabled = false;
            }
            break;

            case MenuCost.Type.RSR:
            {
                if (null != m_ringImage)
                    m_ringImage.enabled = false;

                if (null != m_rsrImage)
                    m_rsrImage.enabled = true;
            }
            break;
        }
    }

}
