/*
 * Badge that shows a short text; empty text hides the label, and enabled shows or hides the whole
 * game object.
 */
using UnityEngine;

/// <summary>
/// メニューのリーダーボードボタン街右上に出すバッジ
/// </summary>
public class MenuBadge : MonoBehaviour
{
    [SerializeField]
    private UILabel m_textLabel;

    public bool enabled
    {
        get { return gameObject.active; }
        set { gameObject.SetActive(value); }
    }

    /// <summary>
    /// バッジ内文字列
    /// </summary>
    /// <param name="text"></param>
    public void SetText(string text)
    {
        if (null != m_textLabel)
        {
            // Only string.Empty hides the label; with no label assigned the call does nothing.
            if (text != string.Empty)
            {
                m_textLabel.text = text;
                m_textLabel.enabled = true;
            }
            else
            {
                m_textLabel.enabled = false;
            }
        }
    }
}
