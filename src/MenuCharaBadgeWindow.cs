/*
 * Shows the player's character badges nine to a page. It builds one CharaBadgeListItem per
 * position object on wake and refills them whenever the window is enabled or the page changes.
 * SetupDisplay walks every character type, skips states with no id, and hands the states for the
 * current page to the slots, which report taps back through Select. The static instance is
 * assigned in Start; the slots use it to turn all buttons off and on around a popup. Select
 * forwards each choice to MenuHomeWindow.
 */
using System.Collections.Generic;
using UnityEngine;

public class MenuCharaBadgeWindow : MonoBehaviour
{
    /// <summary>
    /// SetupDisplay addresses this many slots, so m_charaIconPos needs at least nine entries.
    /// </summary>
    private const int CHARA_BADGE_SLOT_NUM = 9;

    #region serializeField

    /// <summary>
    /// GuiTrigger
    /// </summary>
    [SerializeField]
    private GuiTrigger m_guiTrigger;

    /// <summary>
    /// 説明文を表示するラベル
    /// </summary>
    [SerializeField]
    private UILabel m_guideText;

    /// <summary>
    /// 名前表示
    /// </summary>
    [SerializeField]
    private UILabel m_nameText;

    /// <summary>
    /// 改ページ表示
    /// </summary>
    [SerializeField]
    private UILabel m_pageText;

    /// <summary>
    /// アイテムテンプレート
    /// </summary>
    [SerializeField]
    private CharaBadgeListItem m_infoTemplate;

    /// <summary>
    /// キャラバッジ表示場所リスト
    /// </summary>
    [SerializeField]
    private GameObject[] m_charaIconPos;

    #endregion

    #region variable

    private static MenuCharaBadgeWindow s_instance = null;

    /// <summary>
    /// キャラバッジアイコンリスト
    /// </summary>
    private List<CharaBadgeListItem> m_charaIcon = new List<CharaBadgeListItem>();

    /// <summary>
    /// 選択中のオブジェクト
    /// </summary>
    private CharaBadgeListItem m_selectItem;

    /// <summary>
    /// 選択中のオブジェクトのID
    /// </summary>
    private int m_selectId;

    /// <summary>
    /// 現行ページ番号
    /// </summary>
    private int m_pageNum;

    #endregion

    #region Property

    /// <summary>
    /// 自身のインスタンスを取得
    /// </summary>
    public static MenuCharaBadgeWindow Instance
    {
        get
        {
            // Null until this window's Start has run.
            return s_instance;
        }
    }

    /// <summary>
    /// 選択IDプロパティ
    /// </summary>
    public int selectId
    {
        get
        {
            return m_selectId;
        }
    }
    #endregion

    #region Function

    /// <summary>
    /// ボタンのイネーブル変更
    /// </summary>
    public void SetButtonEnable(bool enabled)
    {
        for (int i = 0; i < m_charaIcon.Count; i++)
        {
            m_charaIcon[i].SetButtonEnable(enabled);
        }
    }
    #endregion

    #region UniyNoraml

    /// <summary>
    /// Awake
    /// </summary>
    private void Awake()
    {
        // アイコンリストはposの数だけ作る
        if (m_charaIcon.Count != m_charaIconPos.Length)
        {
            // Each position object gets its own child copy of the template, and the copies'
            // components are stored in position order.
            for (int i = 0; i < m_charaIconPos.Length; i++)
            {
                GameObject go = NGUITools.AddChild(m_charaIconPos[i], m_infoTemplate.gameObject);
                CharaBadgeListItem comp = go.GetComponent<CharaBadgeListItem>();
                m_charaIcon.Add(comp);
            }
        }
    }

    /// <summary>
    /// Start
    /// </summary>
    private void Start()
    {
        s_instance = this;
    }

    /// <summary>
    /// Update
    /// </summary>
    private void Update()
    {

    }

    /// <summary>
    /// 有効時処理
    /// </summary>
    private void OnEnable()
    {
        if (null != m_guideText)
        {
            m_guideText.text = LanguageStrings.First.GetString("CHARA_BADGE_GUIDE_TEXT");
        }

        // The page number is kept across disable and enable, so the window reopens on the same
        // page.
        SetupDisplay();
    }

    /// <summary>
    /// 無効時処理
    /// </summary>
    private void OnDisable()
    {

    }

    /// <summary>
    /// 選択処理
    /// </summary>
    public void Select(CharaBadgeListItem item, int id)
    {
        // The old item loses its frame before the new one gets it. A null item clears the
        // selection, and MenuHomeWindow is told in both cases.
        if (null != m_selectItem)
        {
            m_selectItem.SetSelect(false);
        }

        m_selectItem = item;
        m_selectId = id;

        if (null != m_selectItem)
        {
            m_selectItem.SetSelect(true);
        }

        MenuHomeWindow.Instance.SelectBadgeInfo(m_selectItem);
    }
    #endregion

    #region trigger

    /// <summary>
    /// 決定ボタントリガー
    /// </summary>
    private void Trigger_OkButton()
    {
    }

    /// <summary>
    ///次ページトリガー
    /// </summary>
    private void Trigger_NextButton()
    {
        // SetupDisplay calls SetPage, which wraps this counter back into range.
        m_pageNum++;
        SetupDisplay();
    }

    /// <summary>
    /// 前ページトリガー
    /// </summary>
    private void Trigger_BackButton()
    {
        m_pageNum--;
        SetupDisplay();
    }

    #endregion

    #region private method
    /// <summary>
    /// アイテムを再表示
    /// </summary>
    private void SetupDisplay()
    {
        SetPage(m_pageNum);

        int serverMax = (int)Characters.Type.End;
        // Owned characters are counted in type order, and slot n of page p takes the owned entry
        // numbered p*9+n. On page 1, owned entries 9 to 17 (counting from zero) fill slots 0 to 8.
        int startIndex = m_pageNum * CHARA_BADGE_SLOT_NUM;
        int index = 0;
        int count = 0;
        for (int i = 0; i < serverMax; i++)
        {
            ServerCharacterState state = ServerInterface.PlayerState.CharacterState((Characters.Type)i);
            if (state.Id <= 0)
            {
                continue;   // 持ってないバッジは所持バッジに表示しない
            }
            if (count == startIndex + index)
            {
                m_charaIcon[index].Init(this, state);

                // A slot holding the remembered id is selected again, so the frame follows that
                // character across page changes.
                if (m_selectId == state.Id)
                {
                    Select(m_charaIcon[index], state.Id);
                }
                m_charaIcon[index].gameObject.SetActive(true);
                index++;

                // テンプレート分でおしまい
                if (index >= CHARA_BADGE_SLOT_NUM)
                {
                    break;
                }
            }
            count++;
        }

        // 残り
        for (int i = index; i < CHARA_BADGE_SLOT_NUM; ++i)
        {
            // Unfilled slots get a null state, which only hides their buttons.
            m_charaIcon[i].Init(this, null);
        }
    }

    /// <summary>
    /// 改ページ番号セット
    /// </summary>
    private void SetPage(int num)
    {
        m_pageNum = num;

        int maxNum = (int)Characters.Type.End;
        // The page count comes from the number of character types, not from owned ones. With 20
        // types, (20-1)/9 gives 2, so there are three pages and the text reads 1/3; with 9 types
        // there is one page.
        int maxPage = (maxNum - 1 <= 0) ? 0 : (maxNum - 1) / CHARA_BADGE_SLOT_NUM;
        if (m_pageNum > maxPage)
        {
            // Paging wraps: going past the last page returns to the first, and going below zero
            // goes to the last.
            m_pageNum = 0;
        }

        if (m_pageNum < 0)
        {
            m_pageNum = maxPage;
        }

        // 文言表示
        if (null != m_pageText)
        {
            m_pageText.text = (m_pageNum + 1).ToString() + "/" + (maxPage + 1).ToString();
        }
    }
    #endregion
}
