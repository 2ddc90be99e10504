/*
 * Shows a reward popup with an item image, a text line and a count. SetContent pushes an entry
 * and, one frame later, UpdateContent reads the top entry and UpdateInfoFromId fills the widgets,
 * loading the image through DLCManager for ids above zero and hiding the item info until a load
 * callback runs. An optional audio clip set through AudioClipObject plays when such a load starts.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using Belletra;

public class PopupReward : PopupBase
{
    const int ContentPoolSize = 10;

    #region ▼Inspector
    [SerializeField]
    private GameObject m_itemInfo;

    [SerializeField]
    private UILabel m_label;
    [SerializeField]
    private UITexture m_image;
    [SerializeField]
    private NumImageWithCross m_num;
    [SerializeField]
    private UISprite[] m_bgGlow = new UISprite[2];
    #endregion

    private AudioClip m_audioClipObject = null;
    /// <summary>
    /// Write-only; a null clip means no sound when an item load starts.
    /// </summary>
    public AudioClip AudioClipObject
    {
        set
        {
            m_audioClipObject = value;
        }
    }

    private Stack<Content> m_stackedContent = new Stack<Content>(ContentPoolSize);
    private Content[] m_contentPool = null;

    // コンストラクタ ============================================================
    public PopupReward()
    {
    }

    // インターフェース ============================================================
    /// <summary>画像のテクスチャを登録</summary>
    public void SetImage(Texture tex)
    {
        if (m_image != null)
        {
            bool texState = false; // テクスチャ有無で状態を変える

            // A null texture hides the image and the glow sprites but leaves the previous
            // mainTexture assigned.
            if (tex != null) {
                m_image.mainTexture = tex;
                texState = true;
            }
            else texState = false;

            m_image.active = texState;

            for (int i = 0; i < m_bgGlow.Length; ++i)
            {
                m_bgGlow[i].enabled = texState;
            }
        }
    }

    /// <summary>テキストを登録</summary>
    public void SetText(string text)
    {
        if (m_label != null) {
            // Only an exactly empty string hides the label; null is still assigned.
            if (text != string.Empty) {
                m_label.text = text;
                m_label.active = true;
            }
            else {
                m_label.active = false;
            }
        }
    }

    /// <summary>数字画像を登録</summary>
    public void SetNum(int num)
    {
        if (m_num != null) {
            // Zero or negative counts hide the number, so the two-argument SetContent, which
            // passes 0, shows no count.
            if (num > 0) {
                m_num.Num = num;
                m_num.enabled = true;
            }
            else {
                m_num.enabled = false;
            }
        }
    }

    // Appendメソッド群
    // 注記・ロードを待って表示されるシステムなので、全ての値がそろった時点で
    // 「登録した順序」に「表示する」操作をする事で正常な順序での表示を保証する
    public void SetContent(int id, string text)
    {
        SetContent(id, text, 0);
    }

    public void SetContent(int id, string text, int num)
    {
        Content content = new Content();

        content.m_id = id;
        content.m_text = text;
        content.m_num = num;
        content.m_active = true;

        // Pushing before the coroutine starts keeps the stack non-empty when it is peeked; several
        // calls in one frame all display the last entry.
        m_stackedContent.Push(content);

        StartCoroutine(StartPendingActivation());
    }

    // プライベート関数 ============================================================
    private Content GetFreeContent()
    {
        // Built on first request; returns the first entry with m_active false, or null when all
        // ten are in use.
        if (m_contentPool == null) {
            InitialiseContentPool();
        }

        for (int i=0; i < m_contentPool.Length; ++i) {
            if (!m_contentPool[i].m_active) {
                return m_contentPool[i];
            }
        }
        return null;
    }

    private void InitialiseContentPool() {
        m_contentPool = new Content[ContentPoolSize];
        for (int i=0; i < m_contentPool.Length; ++i) {
            m_contentPool[i] = new Content();
        }
    }

    private IEnumerator StartPendingActivation()
    {
        yield return null;

        UpdateContent();
        yield break;
    }

    private void UpdateContent()
    {
        // An inactive object or a missing widget reference leaves the entry queued with nothing
        // displayed.
        if (!gameObject.active) {
            return;
        }

        if (null == m_itemInfo
         || null == m_image
         || null == m_label
         || null == m_num)
        {
            return;
        }

        // スタックの先頭にある要素をセット
        Content content = m_stackedContent.Peek();
        UpdateInfoFromId(content.m_id, content.m_text, content.m_num);
    }

    // ID別のアイテム情報を登録
    private void UpdateInfoFromId(int id, string text, int num)
    {
        // Ids of zero or below show no image and fill the rest immediately.
        if (0 < id) {
            // ロードが終了するまでアイテム情報を表示しない
            m_itemInfo.SetActive(false);

            if (m_audioClipObject != null)
            {
                Audio.PlayClip(m_audioClipObject, false);
            }

            // 非同期ロードの処理が入る可能性があるので、テクスチャがあるかどうかでメソッド内部で
            // 表示物の状態を変える
            DLCManager.Instance.Load(id,
                delegate(AssetBundleResult result)
                {
                    // 取得したFileIDがゼロ以上なら読込館序成功しているので
                    // テクスチャが存在するので、見えるようにする
                    Texture tex = result.Texture;
                    // The callbacks use the text and count captured from this call, not the
                    // current top entry, so each load shows its own values when it completes.
                    SetImage(tex);
                    SetText(text);
                    SetNum(num);
                    // The item info reappears only here or in the failure callback, so until the
                    // load reports back the popup shows none of it.
                    m_itemInfo.SetActive(true);
                },
                delegate(AssetBundleResult result)
                {
                    // On failure the image keeps whatever state SetImage last gave it.
                    SetText(text);
                    SetNum(num);
                    m_itemInfo.SetActive(true);
                }
            );
        }
        else {
            SetImage(null);
            SetText(text);
            SetNum(num);
            m_itemInfo.SetActive(true);
        }
    }

    private class Content
    {
        public bool m_active;
        public int m_id;
        public string m_text;
        public int m_num;
    }
}
