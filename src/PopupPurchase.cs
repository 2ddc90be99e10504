/*
 * Fills a purchase-history popup with a localized title and six label pairs: free and bought
 * counts of StarRings, BankedRings and energy, read from RingStorage and EnergyStorage. Each
 * Category value indexes both label arrays, and SetText hides any label whose text comes out
 * empty.
 */
using System;

using UnityEngine;

public class PopupPurchase : PopupBase
{
    #region ▼Private Enum
    /// <summary>
    /// Values double as array indexes, and Num, six, sizes both label arrays; the inspector arrays
    /// need at least six entries or the indexing throws.
    /// </summary>
    private enum Category
    {
        RSRGet = 0,
        RSRBuy,

        RingGet,
        RingBuy,

        EnergyGet,
        EnergyBuy,

        Num
    }
    #endregion

    #region ▼Inspector
    [SerializeField]
    private UILabel m_Title;

    [SerializeField]
    private UILabel[] m_CategoryName = new UILabel[(int)Category.Num];
    [SerializeField]
    private UILabel[] m_CategoryValue = new UILabel[(int)Category.Num];

    #endregion

    // コンストラクタ ============================================================
    public PopupPurchase()
    {
    }

    // インターフェース ============================================================
    public void SetContent()
    {
        SetText(m_Title, LanguageStrings.First.GetString("OPTIONS_PURCHASE"));

        // 1行目
        SetCategoryName(Category.RSRGet, "RSR_GET");
        // "{0:N0}" writes the integer with group separators and no decimals, e.g. 1234567 becomes
        // "1,234,567" under a culture using commas.
        SetCategoryValue(Category.RSRGet, "{0:N0}", string.Empty, RingStorage.StarRingsFree);

        SetCategoryName(Category.RSRBuy, "RSR_PURCHASE");
        SetCategoryValue(Category.RSRBuy, "{0:N0}", string.Empty, RingStorage.StarRingsBuy);

        // 2行目
        SetCategoryName(Category.RingGet, "RING_GET");
        SetCategoryValue(Category.RingGet, "{0:N0}", string.Empty, RingStorage.BankedRingsFree);

        SetCategoryName(Category.RingBuy, "RING_PURCHASE");
        SetCategoryValue(Category.RingBuy, "{0:N0}", string.Empty, RingStorage.BankedRingsBuy);

        // 3行目
        SetCategoryName(Category.EnergyGet, "ENERGY_GET");
        SetCategoryValue(Category.EnergyGet, "{0:N0}", string.Empty, EnergyStorage.CountFree);

        SetCategoryName(Category.EnergyBuy, "ENERGY_PURCHASE");
        SetCategoryValue(Category.EnergyBuy, "{0:N0}", string.Empty, EnergyStorage.CountBuy);
    }

    private void SetCategoryName(Category type, string textId)
    {
        if (m_CategoryName != null) {
            int index = (int)type;
            string text = LanguageStrings.First.GetString(textId);
            SetText(m_CategoryName[index], text);
        }
    }

    private void SetCategoryValue(Category type, string format, string unit, int num)
    {
        if (m_CategoryValue != null) {
            int index = (int)type;
            // The unit is appended after formatting; every caller here passes an empty unit.
            string text = string.Format(format, num) + unit;
            SetText(m_CategoryValue[index], text);
        }
    }

    private void SetText(UILabel label, string text)
    {
        if (label != null) {
            // Only an exactly empty string hides the label; null text would still be assigned and
            // shown.
            if (text != string.Empty) {
                label.text = text;
                label.active = true;
            }
            else {
                label.active = false;
            }
        }
    }
}
