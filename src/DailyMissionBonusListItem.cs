/*
 * Fills one bonus row with a localized target line, a completion mark, a reward texture and a
 * reward count drawn as digits with a cross. Setup fills these four parts in order. The texture
 * arrives later through DLCManager's reference-counted callbacks. Clear releases the content id
 * that was loaded and resets the row so that it can be set up again.
 */
using UnityEngine;

using Belletra;

// 複合実績リストのアイテム
public class DailyMissionBonusListItem : MonoBehaviour
{
    [SerializeField] private UILabel m_targetLabel       = null;
    [SerializeField] private UISprite m_completeSprite   = null;
    [SerializeField] private UISprite m_completeFrameSprite = null;
    [SerializeField] private UITexture m_bonusContentTexture = null;
    [SerializeField] private NumImageWithCross m_numImage    = null;

    private int m_content   = 0;
    private int m_numContent = 0;
    private int m_numTarget = 0;
    private bool m_isComplete = false;

    private bool m_loading = false;	// ロード中フラグ
    private bool m_loaded = false;	// ロード完了フラグ

    // 起動
    private void Awake()
    {
        // Clearing at wake hides every part until Setup runs; Clear uses each serialized widget
        // directly, so a widget left unassigned throws here.
        Clear();
    }

    // クリア
    public void Clear()
    {
        // Releases the reference that SetupBonusContent's load took, whether that load is still
        // underway, done or failed.
        if (0 < m_content)
        {
            DLCManager.UnloadWithRefCnt(m_content);
        }

        m_targetLabel.text = string.Empty;

        m_completeSprite.enabled = false;
        m_completeFrameSprite.enabled = false;

        m_numImage.Num = 0;
        m_numImage.enabled = false;

        m_bonusContentTexture.enabled = false;

        m_content = 0;
        m_numContent = 0;
        m_numTarget = 0;
        m_isComplete = false;

        m_loading = false;
        m_loaded = false;
    }

    // 初期設定
    public void Setup( int numTarget, int content, int numContent, bool isComplete)
    {
        SetupTargetNumber(numTarget);
        SetupComplete(isComplete);
        SetupBonusContent(content);
        SetupBonusContentNumber(numContent);
    }

    // 実績目標数の設定
    private void SetupTargetNumber( int numTarget )
    {
        m_numTarget = numTarget;

        // 文言設定
        string targetText = LanguageStrings.First.GetString("DAILYCHALLENGE_BONUS_CONTINUE");
        // The target number is the only format argument given to the localized text.
        targetText = string.Format(targetText, m_numTarget);

        m_targetLabel.text = targetText;
    }
    
    // 完了状態の設定
    private void SetupComplete( bool isComplete )
    {
        m_isComplete = isComplete;

        m_completeSprite.enabled = m_isComplete;
        m_completeFrameSprite.enabled = m_isComplete;
    }

    // 実績達成の特典
    private void SetupBonusContent( int content )
    {
        m_content = content;

        // テクスチャロード
        if (!m_loaded && !m_loading)
        {
            DLCManager.LoadWithRefCnt(m_content, DidDownloadSuccess, DidDownloadFailure);
        }
    }

    // 特典の数値
    public void SetupBonusContentNumber(int numContent)
    {
        m_numContent = numContent;

        m_numImage.enabled = true;
        // Both setters on NumImage redraw at once, so the digits are drawn twice here, the second
        // time with the new number.
        m_numImage.Num = m_numContent;
    }

    /// <summary>
    /// Each check returns early and leaves the row unmarked; the row counts as loaded and shows the
    /// texture only when the result, its texture and the target widget all exist.
    /// </summary>
    private void DidDownloadSuccess(AssetBundleResult result)
    {
        if (null == result)
        {
            return;
        }

        if (null == result.Texture)
        {
            return;
        }

        if (null == m_bonusContentTexture)
        {
            return;
        }

        m_loaded = true;
        m_loading = false;

        m_bonusContentTexture.mainTexture = result.Texture;
        m_bonusContentTexture.enabled = true;
    }

    private void DidDownloadFailure(AssetBundleResult result)
    {
        // A failure leaves the texture hidden and lets a later Setup try the load again.
        m_loaded = false;
        m_loading = false;
    }
}
