/*
 * On each enable, shows only the character list items whose open period contains the current time,
 * then has the grid sort and reposition them. The item at array position i is checked with
 * character index i.
 */
using UnityEngine;
using Belletra;

public class MenuCharacterList : MonoBehaviour
{
    [SerializeField]
    private UIGrid m_displayGrid;

    [SerializeField]
    private GameObject[] m_characterListItems;

    // ========================================
    // function

    void OnEnable()
    {
        AllCheckNowShowing();
        UpdateList();
    }

    void OnDisable()
    {
    }

    /// <summary>
    /// 期間内かどうか
    /// </summary>
    /// <param name="characterIndex">index of character to check</param>
    bool CheckNowShowing(int characterIndex)
    {
        // Local Unix time is shifted by the time difference held by BelletraComponents before it
        // is compared with the open and close times.
        long currentDate = Utility.GetCurrentUnixTime() + BelletraComponents.Instance.TimeDifference;
        long openDate = DataMediator.GetCharacterOpenDateByIndex(characterIndex);
        long closeDate = DataMediator.GetCharacterCloseDateByIndex(characterIndex);
        return Utility.IsWithinPeriod(currentDate, openDate, closeDate);
    }

    /// <summary>
    /// 表示中かどうかチェックして表示を切り替える
    /// </summary>
    void AllCheckNowShowing()
    {
        for (int i = 0, count = m_characterListItems.Length; i < count; ++i)
        {
            bool is_show = CheckNowShowing(i);

            GameObject go = m_characterListItems[i];
            // Null entries are skipped, but their index still counts as that character.
            if (null != go)
            {
                go.SetActive(is_show);
            }
        }
    }

    /// <summary>
    /// 現在表示中のアイテム一覧を並べ直す
    /// </summary>
    void UpdateList()
    {
        if (null != m_displayGrid)
        {
            m_displayGrid.sorted = true;
            m_displayGrid.Reposition();
        }
    }
}
