/*
 * The base step of a chain of results screens. ShowScreen enables touch and moves the menu stack
 * to this object's GuiTrigger. The next-screen trigger passes control to m_nextScreen only while
 * touch is enabled, and disables touch once that screen reports it was shown, so repeated taps
 * cannot advance twice.
 */
using UnityEngine;

public class ResultsFlowScreen : MonoBehaviour
{
    [SerializeField] public ResultsFlowScreen m_nextScreen;

    protected bool m_TouchEnable = false;

    /// <summary>
    /// 次の画面への遷移
    /// </summary>
    public virtual void Trigger_ShowNextResultsScreen()
    {
        if (m_TouchEnable)
        {
            if (m_nextScreen.ShowScreen())
            {
                m_TouchEnable = false;
            }
        }
    }

    /// <summary>
    /// メニュー表示決定
    /// </summary>
    public virtual bool ShowScreen()
    {
        m_TouchEnable = true;
        return MenuStack.MoveToPage(gameObject.GetComponent<GuiTrigger>(), false);
    }
};
